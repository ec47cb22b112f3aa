/*
 * At start, finds five scene panels by name and passes each to StaticParams.SetOrderInLayer with a
 * fixed order from 100 to 600.
 */
using UnityEngine;

public class LayersSetter : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// GameObject.Find only finds active objects, so each named panel must be active when Start
		// runs.
		StaticParams.SetOrderInLayer (GameObject.Find ("Pencil_Line_Panel").transform, 100);
		StaticParams.SetOrderInLayer (GameObject.Find ("Bucket_Eraser_Panel").transform, 200);
		StaticParams.SetOrderInLayer (GameObject.Find ("Spray_Katana_Panel").transform, 200);
		StaticParams.SetOrderInLayer (GameObject.Find ("Stamp_Panel").transform, 200);
		StaticParams.SetOrderInLayer (GameObject.Find ("StickerTypePanel").transform, 600);
	}

}
