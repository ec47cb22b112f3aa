/*
 * Paints on the Background image through a pixel buffer. Start builds a white texture at
 * Background's sizeDelta and a mask of Contour's black pixels. Each Update reads the mouse, maps
 * it to canvas pixels and lets the chosen tool write into pixels. It uploads the texture once, and
 * only if something changed. dragEnd carries the last stroke point between Update and Stroke, with
 * zero meaning no stroke in progress. The SetTool methods only switch tool, and BakeStickers draws
 * stickers into the same buffer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paints with the chosen tool on the "Background" image, a white texture of its size. The black
/// pixels of the "Contour" line art stop the bucket.
/// </summary>
public class Painter : MonoBehaviour {

	/// <summary>
	/// Set in Awake so other scripts can reach the painter.
	/// </summary>
	public static Painter instance;

	/// <summary>
	/// While false, presses never count as inside the canvas, and a started line ends without
	/// drawing.
	/// </summary>
	public bool paint = true;
	/// <summary>
	/// The last point a stroke reached, in canvas pixels. Vector2.zero marks a new stroke.
	/// </summary>
	public Vector2 dragEnd;
	public PaintMode paintMode;
	public Tool tool = Tool.Brush;
	public Color col = Color.black;
	public BrushTool brush = new BrushTool();
	public EraserTool eraser = new EraserTool();
	public LineTool line = new LineTool();

	// Multipencil colours, one per dab
	static readonly Color[] rainbow = {
		new Color (1f, 0f, 0f, 1f), new Color (1f, 0.5f, 0f, 1f), new Color (1f, 1f, 0f, 1f), new Color (0f, 1f, 0f, 1f),
		new Color (0f, 1f, 1f, 1f), new Color (0f, 0f, 1f, 1f), new Color (0.5f, 0f, 1f, 1f)
	};

	/// <summary>
	/// Multiplied by the tool's width to give a dab's diameter in pixels.
	/// </summary>
	float brushSize = 10f;
	string stampName = "Stamp1";
	/// <summary>
	/// Grows with every Multipencil dab and is taken modulo 7, so the colours cycle.
	/// </summary>
	int rainbowIndex;
	Vector2 lineStart;
	bool lineStarted;

	RectTransform backgroundRect;
	Canvas canvas;
	GameObject contour;
	Texture2D tex;
	/// <summary>
	/// Row-major, with row 0 at the bottom, as SetPixels32 expects. Index = y * width + x.
	/// </summary>
	Color32[] pixels;
	/// <summary>
	/// True where the Contour pixel is fully opaque pure black. The bucket never fills these
	/// pixels.
	/// </summary>
	bool[] lineArt;

	void Awake () {
		instance = this;
	}

	void Start () {
		GameObject background = GameObject.Find ("Background");
		backgroundRect = background.GetComponent<RectTransform> ();
		canvas = background.GetComponentInParent<Canvas> ();
		// In the paint scene this is 800x500.
		int w = (int)backgroundRect.sizeDelta.x;
		int h = (int)backgroundRect.sizeDelta.y;
		tex = new Texture2D (w, h);
		pixels = new Color32[w * h];
		for (int i = 0; i < pixels.Length; i++) {
			pixels [i] = new Color32 (255, 255, 255, 255);
		}
		tex.SetPixels32 (pixels);
		tex.Apply ();
		background.GetComponent<Image> ().sprite = Sprite.Create (tex, new Rect (0, 0, w, h), new Vector2 (0.5f, 0.5f));

		// The line art, scaled to the canvas (nearest pixel)
		contour = GameObject.Find ("Contour");
		ImageProperties props = contour.GetComponent<ImageProperties> ();
		props.GetColors ();
		lineArt = new bool[w * h];
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				// Nearest-pixel sampling. With art 400 wide on an 800-wide canvas, canvas x 401
				// reads art x 401 * 400 / 800 = 200.
				Color32 c = props.colors [(y * props.height / h) * props.width + x * props.width / w];
				// Anti-aliased grey edges don't count, so a fill can seep through them.
				lineArt [y * w + x] = c.a == 255 && c.r == 0 && c.g == 0 && c.b == 0;
			}
		}
	}

	void Update () {
		bool down = Input.GetMouseButtonDown (0);
		bool held = Input.GetMouseButton (0);
		bool up = Input.GetMouseButtonUp (0);
		// With no button activity, the stroke ends, so the next press starts fresh instead of
		// joining the old end point.
		if (!down && !held && !up) {
			dragEnd = Vector2.zero;
			return;
		}
		// The mouse's y is measured from the bottom, so it is flipped to match ToCanvas.
		Vector2 p = ToCanvas (backgroundRect.GetScreenRect (canvas), Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		// Any 2D collider under the pointer, such as a button, panel or sticker, blocks painting
		// there.
		bool inside = paint && p.x >= 0f && p.y >= 0f && p.x < tex.width && p.y < tex.height
			&& Physics2D.RaycastAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero).Length == 0;
		bool changed = false;

		switch (tool) {
		case Tool.Brush:
		case Tool.Multipencil:
		case Tool.Eraser:
		case Tool.Spray:
			// A frame that is not held, or is outside the canvas, ends the stroke, so coming back
			// in does not draw a line across the gap.
			if (held && inside) {
				Stroke (p);
				changed = true;
			} else {
				dragEnd = Vector2.zero;
			}
			break;
		case Tool.Line:
			// A line starts only on a press inside the canvas, but it is drawn on release wherever
			// that is; Blend clips what falls outside.
			if (down && inside) {
				lineStart = p;
				lineStarted = true;
			}
			if (up && lineStarted) {
				lineStarted = false;
				if (paint) {
					// Hard dabs every pixel from press to release
					float size = brushSize * line.width;
					// The step count is about one per pixel: a 100 px line gives n = 101 and 102
					// dabs.
					int n = (int)Vector2.Distance (lineStart, p) + 1;
					for (int i = 0; i <= n; i++) {
						Dab (Vector2.Lerp (lineStart, p, (float)i / n), size, 1f, col);
					}
					changed = true;
				}
			}
			break;
		case Tool.Bucket:
			// The bucket acts once, on the press.
			if (down && inside) {
				Fill ((int)p.x, (int)p.y);
				changed = true;
			}
			break;
		case Tool.Sticker:
			// Stickers paint nothing here; BakeStickers draws them in.
			break;
		case Tool.Stamp:
			if (down && inside) {
				// A white tint keeps the stamp's own colours.
				Texture2D stamp = Resources.Load<Texture2D> ("Stamps/" + stampName);
				if (stamp) {
					StampAt (stamp, p, Color.white);
					changed = true;
				}
			}
			break;
		default:
			// Blot, Pistol, Gun and the rest: a random image of the tool's folder, tinted
			if (down && inside) {
				// The folder is named after the enum value, so Tool.Gun loads from Stamps/Gun.
				Texture2D[] stamps = Resources.LoadAll<Texture2D> ("Stamps/" + tool.ToString ());
				if (stamps.Length > 0) {
					StampAt (stamps [Random.Range (0, stamps.Length)], p, col);
					changed = true;
				}
			}
			break;
		}

		// One upload per frame, however many pixels changed.
		if (changed) {
			tex.SetPixels32 (pixels);
			tex.Apply ();
		}
	}

	// Screen point (y measured from the top, as GetScreenRect gives it) to canvas pixels
	Vector2 ToCanvas (Rect r, float x, float yFromTop) {
		// Example: for a screen rect at x 240, top 110, 800x500 in size, on an 800x500 texture,
		// the point (640, 360 from the top) maps to canvas (400, 250).
		return new Vector2 ((x - r.x) / r.width * tex.width, (r.y + r.height - yFromTop) / r.height * tex.height);
	}

	// Brush, Multipencil, Eraser and Spray along the stroke
	void Stroke (Vector2 p) {
		// Line uses line.width in Update instead; every other tool here uses brush.width except
		// the eraser.
		float size = brushSize * (tool == Tool.Eraser ? eraser.width : brush.width);
		if (tool == Tool.Spray) {
			float r = size * 0.5f;
			// Random tries in the square, kept only inside the circle. Size 20 gives r 10 and 26
			// tries, of which about π/4 land.
			int dots = (int)(r * r / 4f) + 1;
			for (int i = 0; i < dots; i++) {
				float dx = Random.Range (-r, r);
				float dy = Random.Range (-r, r);
				if (dx * dx + dy * dy <= r * r) {
					Blend ((int)(p.x + dx), (int)(p.y + dy), col, 1f);
				}
			}
			dragEnd = p;
			return;
		}
		if (dragEnd == Vector2.zero) {
			// A new stroke starts with one dab at the press point.
			StrokeDab (p, size);
			dragEnd = p;
			return;
		}
		// The dab spacing is a percentage of the size, at least 1 px. Size 10 at spacing 25 gives
		// 2.5 px. Any leftover distance shorter than a step waits for the next frame, because
		// dragEnd stops short of it.
		float step = size * brush.spacing / 100f;
		if (step < 1f) {
			step = 1f;
		}
		while (Vector2.Distance (dragEnd, p) >= step) {
			dragEnd = Vector2.MoveTowards (dragEnd, p, step);
			StrokeDab (dragEnd, size);
		}
	}

	void StrokeDab (Vector2 p, float size) {
		if (tool == Tool.Eraser) {
			Dab (p, size, eraser.hardness, Color.white);
		} else if (tool == Tool.Multipencil) {
			// Each dab takes the next rainbow colour.
			Dab (p, size, brush.hardness, rainbow [rainbowIndex++ % rainbow.Length]);
		} else {
			Dab (p, size, brush.hardness, col);
		}
	}

	// A round dab: full inside radius × hardness, fading to nothing at the radius
	void Dab (Vector2 p, float diameter, float hardness, Color c) {
		// The radius is at least 1 px. Example: r 5 with hardness 0.6 gives inner 3, so a pixel 4
		// from the centre blends at 0.5.
		float r = diameter * 0.5f;
		if (r < 1f) {
			r = 1f;
		}
		float inner = r * Mathf.Clamp (hardness, 0f, 1f);
		// The loop pads the box by one pixel; each pixel is measured from its centre, at +0.5.
		for (int y = (int)(p.y - r) - 1; y <= (int)(p.y + r) + 1; y++) {
			for (int x = (int)(p.x - r) - 1; x <= (int)(p.x + r) + 1; x++) {
				float d = Vector2.Distance (new Vector2 (x + 0.5f, y + 0.5f), p);
				if (d <= r) {
					// With hardness 1, inner equals r, so d <= inner catches every pixel and (r -
					// d) / (r - inner) is never reached.
					Blend (x, y, c, d <= inner ? 1f : (r - d) / (r - inner));
				}
			}
		}
	}

	// Moves one canvas pixel toward the colour by alpha × the colour's own alpha
	void Blend (int x, int y, Color c, float alpha) {
		// The colour's own alpha scales the blend. Pixels outside the canvas and zero alpha are
		// skipped.
		alpha *= c.a;
		if (x < 0 || y < 0 || x >= tex.width || y >= tex.height || alpha <= 0f) {
			return;
		}
		int i = y * tex.width + x;
		Color32 o = pixels [i];
		// The + 0.5 rounds each channel. White blended half-way to red gives g = 255 - 127.5 + 0.5
		// = 128. The canvas always stays opaque.
		pixels [i] = new Color32 ((byte)(o.r + (c.r * 255f - o.r) * alpha + 0.5f), (byte)(o.g + (c.g * 255f - o.g) * alpha + 0.5f), (byte)(o.b + (c.b * 255f - o.b) * alpha + 0.5f), 255);
	}

	// Draws src (sw × sh) into the canvas rect at (x0, y0) of size w × h, nearest pixel, tinted
	void Stamp (Color[] src, int sw, int sh, int x0, int y0, int w, int h, Color tint) {
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				// Nearest source pixel: a 64-wide source drawn 32 wide reads every second column.
				Color s = src [(y * sh / h) * sw + x * sw / w];
				// The tint multiplies alpha too, so transparent source pixels leave the canvas as
				// it was.
				Blend (x0 + x, y0 + y, s * tint, 1f);
			}
		}
	}

	// A stamp at its own pixel size, centred on p
	void StampAt (Texture2D t, Vector2 p, Color tint) {
		// Centred by integer halves, so odd sizes sit half a pixel off.
		Stamp (t.GetPixels (0, 0, t.width, t.height), t.width, t.height, (int)p.x - t.width / 2, (int)p.y - t.height / 2, t.width, t.height, tint);
	}

	// 4-connected fill over the pressed pixel's colour, stopped by the line art
	void Fill (int x, int y) {
		int w = tex.width;
		Color32 from = pixels [y * w + x];
		Color32 to = col;
		// Filling with the colour already there would keep matching from and never end.
		if (Same (from, to)) {
			return;
		}
		Stack<int> stack = new Stack<int> ();
		stack.Push (y * w + x);
		while (stack.Count > 0) {
			int i = stack.Pop ();
			// A filled pixel no longer matches from, so it is never pushed again.
			if (lineArt [i] || !Same (pixels [i], from)) {
				continue;
			}
			pixels [i] = to;
			// The column checks stop neighbours wrapping to the next row; the index checks stop
			// them running off the top or bottom.
			if (i % w > 0) stack.Push (i - 1);
			if (i % w < w - 1) stack.Push (i + 1);
			if (i >= w) stack.Push (i - w);
			if (i + w < pixels.Length) stack.Push (i + w);
		}
	}

	static bool Same (Color32 a, Color32 b) {
		return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
	}

	public void SetBrushSize (float size) {
		brushSize = size;
	}

	public void SetToolBrush () {
		tool = Tool.Brush;
	}

	public void SetToolMultipencil () {
		tool = Tool.Multipencil;
	}

	public void SetToolLine () {
		tool = Tool.Line;
	}

	public void SetToolBucket () {
		tool = Tool.Bucket;
	}

	public void SetToolEraser () {
		tool = Tool.Eraser;
	}

	public void SetToolSpray () {
		tool = Tool.Spray;
	}

	public void SetToolStamp () {
		tool = Tool.Stamp;
	}

	public void SetToolBlot () {
		tool = Tool.Blot;
	}

	public void SetToolPistol () {
		tool = Tool.Pistol;
	}

	public void SetToolGun () {
		tool = Tool.Gun;
	}

	public void SetToolMachineGun () {
		tool = Tool.MachineGun;
	}

	public void SetToolMagicStick () {
		tool = Tool.MagicStick;
	}

	public void SetToolToy () {
		tool = Tool.Toy;
	}

	public void SetToolMedInstrument () {
		tool = Tool.MedInstrument;
	}

	public void SetToolHalloweenItem () {
		tool = Tool.HalloweenItem;
	}

	public void SetToolCandy () {
		tool = Tool.Candy;
	}

	public void SetStampImage (string name) {
		stampName = name;
	}

	// Fills the panel's entries with the sticker prefabs, entry i getting prefab i
	public void SetToolSticker (bool colorful) {
		tool = Tool.Sticker;
		// GameObject.Find only finds the panel while it is active. Extra entries or prefabs beyond
		// the shorter list are left out.
		StickerItem[] entries = GameObject.Find (colorful ? "Sticker_Panel_Items_Colorful" : "Sticker_Panel_Items_White").GetComponentsInChildren<StickerItem> (true);
		GameObject[] prefabs = Resources.LoadAll<GameObject> (colorful ? "Stickers/Colorful" : "Stickers/White");
		for (int i = 0; i < entries.Length && i < prefabs.Length; i++) {
			entries [i].RecieveParams_Panel (prefabs [i]);
		}
	}

	// Draws the placed stickers that are being destroyed into the canvas, their images in drawing
	// order, colour applied
	public void BakeStickers (bool destroy) {
		// Baking uses the same screen-to-canvas mapping as painting.
		Rect canvasRect = backgroundRect.GetScreenRect (canvas);
		foreach (StickerItem item in contour.GetComponentsInChildren<StickerItem> ()) {
			// Only stickers flagged as destroying are drawn in.
			if (!item.destroying) {
				continue;
			}
			foreach (Image img in item.GetComponentsInChildren<Image> ()) {
				if (!img.sprite || (img.name != "StickerMainImage" && img.name != "StickerMainImage_BG")) {
					continue;
				}
				Rect r = img.GetComponent<RectTransform> ().GetScreenRect (canvas);
				// With y measured from the top, r.y + r.height is the bottom edge, so min is the
				// canvas's bottom-left corner and max its top-right.
				Vector2 min = ToCanvas (canvasRect, r.x, r.y + r.height);
				Vector2 max = ToCanvas (canvasRect, r.x + r.width, r.y);
				Rect sr = img.sprite.rect;
				// Reads just the sprite's own rect of its texture.
				Color[] src = img.sprite.texture.GetPixels ((int)sr.x, (int)sr.y, (int)sr.width, (int)sr.height);
				// The width and height are rounded, and img.color tints the pixels, so colourful
				// stickers bake orange.
				Stamp (src, (int)sr.width, (int)sr.height, (int)min.x, (int)min.y, (int)(max.x - min.x + 0.5f), (int)(max.y - min.y + 0.5f), img.color);
			}
			if (destroy) {
				Destroy (item.gameObject);
			}
		}
		// The texture is uploaded even when no sticker was baked.
		tex.SetPixels32 (pixels);
		tex.Apply ();
	}
}
