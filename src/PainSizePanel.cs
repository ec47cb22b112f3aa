using UnityEngine;

public class PainSizePanel : MonoBehaviour {

	// Marks the size button of that size: the chosen one opaque, the others half transparent
	public void Select (int size) {
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer> (true)) {
			int buttonSize = sr.name == "Button_SizeSmall" ? 10 : sr.name == "Button_SizeMedium" ? 17 : sr.name == "Button_SizeBig" ? 25 : 0;
			if (buttonSize != 0) {
				sr.color = buttonSize == size ? new Color (1f, 1f, 1f, 1f) : new Color (1f, 1f, 1f, 0.5f);
			}
		}
	}
}
