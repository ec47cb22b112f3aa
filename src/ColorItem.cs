using UnityEngine;
using UnityEngine.UI;

// A colour button: a click makes its colour the chosen one
public class ColorItem : MonoBehaviour {

	public Color col;

	Vector3 startScale;

	void Awake () {
		startScale = transform.localScale;
		GetComponent<Button> ().onClick.AddListener (() => Select (true, true));
	}

	public void Select (bool select, bool playSound) {
		if (!select) {
			transform.localScale = startScale;
			return;
		}
		// Only one colour is marked at a time
		foreach (ColorItem item in FindObjectsOfType<ColorItem> ()) {
			if (item != this) {
				item.Select (false, false);
			}
		}
		transform.localScale = startScale * 1.2f;
		GameButtons.instance.SetColor (this);
		if (playSound) {
			SoundEffectsController.Play_By_Name_Delayed ("Button - Click", true);
		}
	}
}
