/*
 * Builds the menu, gallery and paint scenes in code. Register gives each scene name a builder that
 * makes that scene's objects and then an EventSystem. Make creates every object with its parent,
 * local position and components, and UI and Sprite add sizes and colliders on top of it. Panel,
 * Character, Hand, CameraCanvas and Sticker are built from those three. Scripts are wired up by
 * object name, by direct field assignment, and by registering prefabs under Resources paths. A
 * plain object's x and y are in its parent's units, so the same number covers a very different
 * distance under a scaled canvas.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The three scenes, built as Unity would load them, with just the objects the scripts look up.
	/// The screen is 1280x720 and the camera shows 10 world units from bottom to top (72 px a unit).
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// These names are the ones the scene command passes to SceneManager.LoadScene; Program's
		/// opening "scene menu" uses the first.
		/// </summary>
		public static void Register()
		{
			// The EventSystem comes last, so the scripts' Updates see a release before the UI turns it
			// into a click.
			SceneManager.Register("menu", () => { Menu(); Make("EventSystem", null, 0, 0, typeof(EventSystem)); });
			SceneManager.Register("gallery", () => { Gallery(); Make("EventSystem", null, 0, 0, typeof(EventSystem)); });
			SceneManager.Register("paint", () => { Paint(); Make("EventSystem", null, 0, 0, typeof(EventSystem)); });
		}

		static void Menu()
		{
			MainCamera();
			// The album's layer count starts at 1; MenuAlbum.SetLowestLayer reads it.
			Make("MenuController", null, 0, 0, typeof(MainMenuController), typeof(MenuController)).GetComponent<MenuController>().totalLayerCounter = 1;
			Transform album = Make("Album", null, 0, 0, typeof(SpriteRenderer), typeof(Animator), typeof(MenuAlbum)).transform;
			string[] buttons = { "ButtonFreeCreate", "ButtonStoryMode", "ButtonFun", "ButtonGallery" };
			// Four buttons 2 units apart at x -3, -1, 1 and 3, y -2. At 72 px a unit from the
			// screen centre, ButtonFreeCreate's (-3, -2) comes to about pixel (424, 216), which is
			// where tap ButtonFreeCreate presses.
			for (int i = 0; i < buttons.Length; i++) Sprite(buttons[i], album, -3 + 2 * i, -2, 1.5f);
			// These stay for the whole run.
			if (GalleryReader.instance == null)
			{
				// The single check on GalleryReader.instance guards all three objects, so loading
				// menu again makes no second set while that instance lives.
				Make("GalleryReader", null, 0, 0, typeof(GalleryReader));
				Make("ManagerGoogle", null, 0, 0, typeof(ManagerGoogle));
				Make("BillingManager", null, 0, 0, typeof(BillingManager));
			}
		}

		static void Gallery()
		{
			// The gallery camera alone gets a CameraController, which moves it toward a target in
			// x and y.
			GameObject cam = MainCamera(typeof(CameraController));
			Make("LayerController", null, 0, 0, typeof(LayerController));
			// Each 6-unit Frame sprite is registered as Frames/FrameN for Resources lookups and
			// also stays in the scene at the origin.
			for (int i = 1; i <= 3; i++) Resources.Register("Frames/Frame" + i, Sprite("Frame" + i, null, 0, 0, 6));

			// The wall frame that GalleryController clones.
			Transform element = Make("SceneElement", null, 0, 0, typeof(SceneElement), typeof(BoxCollider2D)).transform;
			// The template sits at the origin and its children are in its local units, so
			// PlayerPos is 3 units under the frame and SpawnPoint at x -9 is just past the view's
			// 8.9-unit half-width. The 6x6 collider matches the 6-unit frame sprites.
			element.GetComponent<BoxCollider2D>().size = new Vector2(6, 6);
			Make("MainImage", element, 0, 0, typeof(SpriteRenderer));
			Make("FramePos", element, 0, 0);
			Make("PlayerPos", element, 0, -3);
			// Locker starts inactive, and Commands.Find follows only active children, so the path
			// SceneElement/Locker does not resolve while it is off.
			Make("Locker", element, 0, 0, typeof(SpriteRenderer)).SetActive(false);
			Make("Number", element, 0, 3.5f, typeof(TextMesh));
			SceneElement se = element.GetComponent<SceneElement>();
			se.spawnPoint = Make("SpawnPoint", element, -9, -3).transform;
			se.endPoint = new[] { Make("EndPoint1", element, -4, -3).transform, Make("EndPoint2", element, 4, -3).transform };
			// This one object is both the Resources prefab Gallery/SceneElement and
			// GalleryController's srcSceneElement, so a copy made from either route copies this
			// same object.
			Resources.Register("Gallery/SceneElement", element.gameObject);
			Make("GalleryController", null, 0, 0, typeof(GalleryController)).GetComponent<GalleryController>().srcSceneElement = element.gameObject;

			// Peppa stands at PlayerPos's height (y -3). The two other characters start at (-100,
			// -300), far outside the 10-unit-high view.
			Character("Peppa", PlayerType.player, 0, -3);
			Character("Character1", PlayerType.other, -100, -300);
			Character("Character2", PlayerType.other, -100, -300);

			// The canvas is centred on (640, 360) and its buttons are placed as offsets from that
			// centre. Where positions are read as pixels, as Commands does for an overlay canvas,
			// ButtonPrev lands at (80, 360), ButtonNext at (1200, 360) and ButtonMenu at (80,
			// 660).
			Transform canvas = UI("Canvas", null, 640, 360, 1280, 720, typeof(Canvas)).transform;
			UI("ButtonPrev", canvas, -560, 0, 100, 100, typeof(Image), typeof(Button));
			UI("ButtonNext", canvas, 560, 0, 100, 100, typeof(Image), typeof(Button));
			UI("ButtonMenu", canvas, -560, 300, 100, 100, typeof(Image), typeof(Button));

			// The first menu's children sit 1.5 units right of centre. Of its three buttons, only
			// ButtonImages and ButtonFrames carry a Hand.
			Transform first = Make("PanelFirstMenu", Make("Panels", null, 0, 0).transform, 0, 0, typeof(PanelAlign), typeof(PanelFirstMenu)).transform;
			Make("PanelFirstMenuObj", first, 1.5f, 0, typeof(SpriteRenderer));
			Hand(Sprite("ButtonImages", first, 1.5f, 2, 1.5f));
			Hand(Sprite("ButtonFrames", first, 1.5f, 0, 1.5f));
			Sprite("ButtonClosePanel", first, 1.5f, -2, 1.5f);

			// A camera canvas, one pixel a unit, that follows the camera.
			Transform ui = CameraCanvas(cam, 1280, 720, 10f / 720).transform;
			// At 10/720 world units per canvas unit, the canvas's 720-unit height spans the
			// camera's 10 units and its 1280 width spans about 17.8 units. A slot at local x 250
			// therefore lands about 3.5 world units from the centre.
			Transform images = UI("PanelImages", ui, 0, 0, 1280, 720, typeof(PanelImages)).transform;
			images.GetComponent<PanelImages>().isUI = true;
			Transform imageObj = UI("PanelImageObj", images, 0, 0, 900, 560, typeof(Image)).transform;
			Transform line = UI("ContentLine", UI("Content", imageObj, 0, 0, 900, 500).transform, 0, 150, 900, 150).transform;
			for (int i = 0; i < 3; i++)
			{
				// Three slots at x -250, 0 and 250, on a row 150 above the content centre. UI
				// gives each slot's collider the slot's own 150x150 size. Each close button sits
				// at the slot's top-right corner, (85, 85) from its centre and 40 square.
				GalleryImageParams slot = UI("Slot" + i, line, -250 + 250 * i, 0, 150, 150, typeof(GalleryImageParams), typeof(Image), typeof(BoxCollider2D)).GetComponent<GalleryImageParams>();
				slot.isUI = true;
				slot.closeButton = UI("ImageCloseButton", slot.transform, 85, 85, 40, 40, typeof(Button), typeof(Image), typeof(BoxCollider2D)).GetComponent<Button>();
			}
			UI("ButtonClosePanel", imageObj, 400, 230, 80, 80, typeof(Image), typeof(Button));

			Transform frames = UI("PanelFrames", ui, 0, 0, 1280, 720, typeof(PanelFrames)).transform;
			frames.GetComponent<PanelFrames>().isUI = true;
			Transform framesObj = UI("PanelFramesObj", frames, 0, 0, 900, 560, typeof(Image)).transform;
			line = UI("ContentLine", UI("Content", framesObj, 0, 0, 900, 500).transform, 0, 150, 900, 150).transform;
			// These slots have an Image and no SpriteRenderer, so the FrameItemParams call that
			// fits them is RecieveParamsUI, which sets the Image's sprite.
			for (int i = 0; i < 2; i++) UI("FrameSlot" + i, line, -150 + 300 * i, 0, 150, 150, typeof(FrameItemParams), typeof(Image), typeof(BoxCollider2D));
			UI("ButtonClosePanel", framesObj, 400, 230, 80, 80, typeof(Image), typeof(Button));
		}

		static void Paint()
		{
			GameObject cam = MainCamera();
			// Painter, GameButtons, StickerController, LayersSetter and HidePanels share this one
			// object. HidePanels gets its panels assigned further down.
			GameObject controller = Make("PaintController", null, 0, 0, typeof(Painter), typeof(GameButtons), typeof(StickerController), typeof(LayersSetter), typeof(HidePanels));

			// The canvas: 800x500 pixels over 11.1x6.9 world units, the line art above it.
			GameObject canvas = CameraCanvas(cam, 17.78f, 10, 1);
			// On the scale-1 canvas, canvas units are world units, so 17.78 by 10 covers the whole
			// view. Background's sizeDelta stays in pixels because Painter.Start sizes its texture
			// from it; only the 1/72 scale shrinks it to world size.
			UI("Background", canvas.transform, 0, 0, 800, 500, typeof(Image)).transform.localScale = Vector3.one / 72f;
			// Contour reaches the same world size through its sizeDelta at scale 1. Painter
			// samples its colours in proportion, so the art need not be 800x500.
			UI("Contour", canvas.transform, 0, 0, 800 / 72f, 500 / 72f, typeof(Image), typeof(ImageProperties)).GetComponent<Image>().sprite = Resources.Load<Sprite>("Art/Contour");
			// ColorPanel sits 4.4 under the centre, just inside the view's lower edge at -5.
			GameObject colors = UI("ColorPanel", canvas.transform, 0, -4.4f, 4, 1, typeof(ScrollRect), typeof(Animator));
			Color[] cols = { Color.red, Color.green, Color.blue };
			string[] names = { "Button_Color_Red", "Button_Color_Green", "Button_Color_Blue" };
			for (int i = 0; i < cols.Length; i++)
			{
				GameObject item = UI(names[i], colors.transform, -1.2f + 1.2f * i, 0, 1, 1, typeof(ColorItem), typeof(Button), typeof(Image), typeof(BoxCollider2D));
				// The chained assignment gives the ColorItem and its Image the same colour, so
				// each button shows the colour it selects.
				item.GetComponent<ColorItem>().col = item.GetComponent<Image>().color = cols[i];
			}

			// SkipButton lives on its own screen canvas, at (1200, 660) by the same centre-offset
			// rule as the gallery buttons.
			UI("SkipButton", UI("Canvas", null, 640, 360, 1280, 720, typeof(Canvas)).transform, 560, 300, 100, 100, typeof(Image), typeof(Button));
			Make("SettingsOverflowHolder", null, 0, 0, typeof(Animator));
			// Peppa sits near the lower right of the view, inside its 8.9-unit half-width.
			Make("Peppa", null, 8, -4.3f, typeof(PlayerController), typeof(Animator), typeof(SpriteRenderer));
			Make("DoubleHand", null, 0, 0, typeof(Animator));
			Make("ButtonSmall", null, 0, 0, typeof(ButtonAnimation));
			Make("ButtonSize", null, 0, 0, typeof(Animator));
			Make("ButtonStamps", null, 0, 0, typeof(Animator));
			HidePanels hide = controller.GetComponent<HidePanels>();
			// HidePanels receives the size panels, the shades panel and ColorPanel directly, not
			// looked up by name.
			hide.toolsPanels = new[] { Make("BrushSizePanel", null, 0, 0, typeof(Animator)), Make("EraserSizePanel", null, 0, 0, typeof(Animator)) };
			hide.shadesPanels = new[] { Make("ShadesPanel", null, 0, 0) };
			hide.colorsPanel = colors;

			string[] groups = { "Button_Pencil_Line", "Button_Bucket_Eraser", "Button_Spray_Katana", "Button_Stamps", "Button_Pencil_Line_Other" };
			// Five group buttons in a column at the view's left edge, y from 3 down to -3 in steps
			// of 1.5.
			for (int i = 0; i < groups.Length; i++) Sprite(groups[i], null, -8.2f, 3 - 1.5f * i, 1.2f, typeof(ButtonAnimation));

			// Panels slide in from the left (tools) or from the right (items).
			Transform panels = Make("Panels", null, 0, 0).transform;
			// Passing false makes a left-side tool panel; the item panels below pass true.
			Panel(panels, "Pencil_Line_Panel", false, "Button_Pencil", "Button_Multipencil", "Button_Line");
			Panel(panels, "Bucket_Eraser_Panel", false, "Button_Bucket", "Button_Eraser");
			// Eleven buttons spill into a second column. Index 6, Button_MagicStick, moves to x
			// 1.3 and back to the top row at y 3, and Button_Toy at index 7 goes to (1.3, 1.8).
			Panel(panels, "Spray_Katana_Panel", false, "Button_Spray", "Button_Katana", "Button_Blot", "Button_Pistol", "Button_Gun", "Button_MachineGun",
				"Button_MagicStick", "Button_Toy", "Button_MedInstrument", "Button_HalloweenItem", "Button_Candy");
			Panel(panels, "Stamp_Panel", false, "Button_Stamp", "Button_Sticker");
			Panel(panels, "StickerTypePanel", false, "Button_StickerWhite", "Button_StickerColorful");
			Panel(panels, "All_Tools_Panel", false);
			// PainSizePanel.Select recognises its buttons only by these three names, so they must
			// stay as they are.
			Panel(panels, "Button_SizePanel", true, "Button_SizeSmall", "Button_SizeMedium", "Button_SizeBig").AddComponent<PainSizePanel>();
			Panel(panels, "ButtonColorPickerPanel", true);

			// The stamp list scrolls: its Content is dragged.
			GameObject stamps = Panel(panels, "Stamp_Panel_Items", true);
			stamps.AddComponent<ScrollBase>();
			// Content's 1.4x4 collider spans the three stamps, which sit 1.2 apart at y 1.2, 0 and
			// -1.2.
			Transform content = Make("Content", stamps.transform, 0, 0, typeof(ScrollItem), typeof(BoxCollider2D)).transform;
			content.GetComponent<BoxCollider2D>().size = new Vector2(1.4f, 4);
			// stampName repeats the object's name. Painter loads a stamp from Stamps/ plus that
			// name.
			for (int i = 1; i <= 3; i++) Sprite("Stamp" + i, content, 0, 1.2f * (2 - i), 1, typeof(PaintStampPanelItem)).GetComponent<PaintStampPanelItem>().stampName = "Stamp" + i;

			foreach (string kind in new[] { "White", "Colorful" })
			{
				// Painter.SetToolSticker finds these list names with GameObject.Find and loads the
				// Resources folders registered below. It pairs entry i with prefab i.
				GameObject list = Panel(panels, "Sticker_Panel_Items_" + kind, true);
				for (int i = 1; i <= 2; i++)
				{
					// The two entries of each list sit at y 0.6 and -0.6.
					Transform entry = Sprite(kind + "Entry" + i, list.transform, 0, 1.2f * (1.5f - i), 1, typeof(StickerItem)).transform;
					Make("StickerMainImage", entry, 0, 0, typeof(SpriteRenderer));
					Make("StickerItemIMG_BG", entry, 0, 0, typeof(SpriteRenderer));
					// The sticker prefabs are only registered here; each is built at the scene
					// root and handed to Resources.Register.
					Resources.Register("Stickers/" + kind + "/Sticker" + i, Sticker(kind + "Sticker" + i, kind == "White"));
				}
			}
		}

		// A sticker prefab, in world units: it is placed under Contour.
		static GameObject Sticker(string name, bool white)
		{
			// UI also sizes the collider 1.5 square, so the whole sticker can be hit.
			GameObject sticker = UI(name, null, 0, 0, 1.5f, 1.5f, typeof(StickerItem), typeof(BoxCollider2D));
			// Only white stickers can have their colour changed; colourful ones get the fixed
			// orange tint below.
			sticker.GetComponent<StickerItem>().isColorEditable = white;
			Make("StickerFrame", sticker.transform, 0, 0, typeof(Animator));
			// The delete corner, 0.5 square, at the sticker's top right.
			UI("DeleteCurrentSticker", sticker.transform, 0.9f, 0.9f, 0.5f, 0.5f, typeof(BoxCollider2D));
			// The background image is created before the main one, so it comes first in child
			// order. Painter.BakeStickers draws in that order, which puts it underneath, and it
			// bakes only images with these two names.
			UI("StickerMainImage_BG", sticker.transform, 0, 0, 1.5f, 1.5f, typeof(Image)).GetComponent<Image>().sprite = Art(name + "_BG");
			Image main = UI("StickerMainImage", sticker.transform, 0, 0, 1.5f, 1.5f, typeof(Image)).GetComponent<Image>();
			main.sprite = Art(name);
			main.color = white ? Color.white : new Color(1, 0.5f, 0);
			return sticker;
		}

		// A PanelAlign panel with a column (two, past six) of sprite buttons; each button a
		// tutorial points at has a Hand animator.
		static GameObject Panel(Transform parent, string name, bool right, params string[] buttons)
		{
			// Right panels step 0.1 and change layers; left panels step 0.2 and don't.
			GameObject panel = Make(name, parent, 0, 0, typeof(PanelAlign));
			PanelAlign align = panel.GetComponent<PanelAlign>();
			align.currentPanelType = right ? PanelAlign.PanelType.right : PanelAlign.PanelType.left;
			align.deltaStepShow16x9 = right ? 0.1f : 0.2f;
			align.needChangeLayers = right;
			Hand(panel);
			// Integer division picks the column: i / 6 gives the column and i % 6 the row, 1.2
			// apart from y 3. With seven buttons, index 6 lands at (1.3, 3).
			for (int i = 0; i < buttons.Length; i++) Hand(Sprite(buttons[i], panel.transform, 1.3f * (i / 6), 3 - 1.2f * (i % 6), 1.1f, typeof(ButtonAnimation)));
			return panel;
		}

		static GameObject MainCamera(params Type[] components)
		{
			GameObject cam = Make("Main Camera", null, 0, 0, new[] { typeof(Camera) }.Concat(components).ToArray());
			// The camera sits at z -10, looking at the z 0 plane where Make puts every object.
			cam.transform.position = new Vector3(0, 0, -10);
			return cam;
		}

		static GameObject CameraCanvas(GameObject cam, float width, float height, float scale)
		{
			GameObject canvas = UI("CameraCanvas", cam.transform, 0, 0, width, height, typeof(Canvas));
			// Local z 10 from a camera at -10 puts the canvas on world z 0 with the sprites, and
			// as the camera's child it moves with the camera.
			canvas.transform.localPosition = new Vector3(0, 0, 10);
			canvas.transform.localScale = Vector3.one * scale;
			// On a ScreenSpaceCamera canvas, Commands converts positions through Camera.main
			// instead of taking them as pixels.
			canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			canvas.GetComponent<Canvas>().worldCamera = cam.GetComponent<Camera>();
			return canvas;
		}

		static void Character(string name, PlayerType type, float x, float y)
		{
			// The three characters differ only in position and playerType.
			Make(name, null, x, y, typeof(PlayerController), typeof(Animator), typeof(LayerWorker), typeof(SpriteRenderer)).GetComponent<PlayerController>().playerType = type;
		}

		/// <summary>
		/// An Animator named Hand at the button's centre.
		/// </summary>
		static void Hand(GameObject button) { Make("Hand", button.transform, 0, 0, typeof(Animator)); }

		// One object: its name, parent, local position and components.
		static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			if (parent != null)
			{
				// SetParent keeps the world scale by changing localScale, so a child of the 10/720
				// camera canvas would get a local scale of about 72. Resetting it to one makes the
				// child take on the parent's scale.
				go.transform.SetParent(parent);
				go.transform.localScale = Vector3.one;
			}
			// The position is set after parenting, so x and y are in the parent's space.
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		// A UI element: a RectTransform of that size, and a collider of that size if it has one.
		static GameObject UI(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
		{
			// RectTransform comes first in the list, so the object's transform is a RectTransform,
			// which the next line casts to.
			GameObject go = Make(name, parent, x, y, new[] { typeof(RectTransform) }.Concat(components).ToArray());
			((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
			// The collider uses the same local units as sizeDelta, so it covers the element
			// exactly.
			if (go.GetComponent<BoxCollider2D>()) go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
			return go;
		}

		// A sprite button: a placeholder sprite of its name and a square collider.
		static GameObject Sprite(string name, Transform parent, float x, float y, float size, params Type[] components)
		{
			// SpriteRenderer and BoxCollider2D come first, then any extra components.
			GameObject go = Make(name, parent, x, y, new[] { typeof(SpriteRenderer), typeof(BoxCollider2D) }.Concat(components).ToArray());
			go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
			// The sprite carries the object's name, which Commands.Look prints.
			go.GetComponent<SpriteRenderer>().sprite = Art(name);
			return go;
		}

		// Missing art: the blank placeholder under the name of what it stands for.
		static Sprite Art(string name)
		{
			// A new 16x16 sprite with its pivot at the centre is made on each call, so every
			// sprite keeps its own name.
			Sprite sprite = UnityEngine.Sprite.Create(Resources.Load<Texture2D>("Art/Blank"), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}
	}
}
