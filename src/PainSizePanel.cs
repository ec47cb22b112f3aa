using UnityEngine;

public class PainSizePanel : MonoBehaviour {

	// Marks the size button of that size: the chosen one opaque, the others half transparent
	public void Select (int size) {
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer> (true)) {
			int buttonSize = 0;
			if (sr.name == "Button_SizeSmall") {
				buttonSize = 10;
			} else if (sr.name == "Button_SizeMedium") {
				buttonSize = 17;
			} else if (sr.name == "Button_SizeBig") {
				buttonSize = 25;
			}
			if (buttonSize != 0) {
				sr.color = buttonSize == size ? Color.white : new Color (1f, 1f, 1f, 0.5f);
			}
		}
	}
}
