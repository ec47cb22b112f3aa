/*
 * Serializable brush settings, with defaults, that Unity can store in serialized fields.
 */
using UnityEngine;

[System.Serializable]
public class BrushTool
{
    public float hardness = 0;
    public float width = 1;
    public float spacing = 10;
}
