/*
 * Serializable eraser settings; hardness defaults to one, unlike the brush's zero.
 */
using UnityEngine;

[System.Serializable]
public class EraserTool
{
    public float width = 1;
    public float hardness = 1;
}
