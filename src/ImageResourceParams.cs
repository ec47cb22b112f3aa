/*
 * Holds one public float, 0.76 by default, editable per object.
 */
using UnityEngine;

public class ImageResourceParams : MonoBehaviour {
	public float size = 0.76f;
}
