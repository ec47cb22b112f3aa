/*
 * Converts the attached UI Image's sprite into a two-value mask stored in colors, with near-black
 * opaque pixels becoming opaque black and all others transparent white.
 */
using UnityEngine;

public class ImageProperties : MonoBehaviour {

	public Color32[] colors ;
	public int width, height;

	public ImageProperties (Color32[] colors ,int width, int height) {
		this.colors = colors;
		this.width = width;
		this.height = height;
	}

	public void GetColors() {
		// Runs only while colors is empty, so a filled array is kept, and reads just the sprite's
		// rect from its texture.
		if (colors.Length == 0) {
			Rect rct = GetComponent<UnityEngine.UI.Image> ().sprite.rect;
			 width = (int)rct.width;
			 height = (int)rct.height;
			Color[] cols = GetComponent<UnityEngine.UI.Image> ().sprite.texture.GetPixels ((int)rct.x, (int)rct.y, (int)rct.width, (int)rct.height);
			colors = new Color32[cols.Length];

			for (int i = 0; i < colors.Length; i++) {
				colors [i] = cols [i];
				// Example: (10,15,5,200) becomes opaque black; (30,0,0,255) or (0,0,0,100) becomes
				// transparent white.
				if (colors [i].r < 20 && colors [i].g < 20 && colors [i].b < 20 && colors [i].a > 150) {
					colors [i] = new Color32 (0, 0, 0, 255);
				} else {
					colors [i] = new Color32 (255, 255, 255, 0);
				}
			}
		}
	}
}
