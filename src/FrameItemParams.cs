using UnityEngine;
using UnityEngine.UI;

// One slot of the frames panel: the frame prefab it offers and its look
public class FrameItemParams : MonoBehaviour {

	public GameObject srcGoFrame;

	public bool isPlaceUsedInTable;

	public void RecieveParams(GameObject frame)
	{
		srcGoFrame = frame;
		GetComponent<SpriteRenderer>().sprite = frame.GetComponent<SpriteRenderer>().sprite;
		isPlaceUsedInTable = true;
	}

	public void RecieveParamsUI(GameObject frame)
	{
		srcGoFrame = frame;
		GetComponent<Image>().sprite = frame.GetComponent<SpriteRenderer>().sprite;
		isPlaceUsedInTable = true;
	}
}
