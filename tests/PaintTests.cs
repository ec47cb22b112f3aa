/*
 * Drives the paint scene through commands and checks tool choice, panels, tutorials, colours,
 * brush sizes, stickers and saving. It reads Painter's state, PanelAlign states and canvas pixels.
 * Seen marks hint keys as heard before the scene loads, apart from those named, and Pick opens a
 * tool group, waits, then taps a tool. Px reads the Background texture: screen coordinates in
 * commands become canvas pixels by subtracting (240, 110), so tap 640 360 lands on canvas pixel
 * (400, 250).
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PaintTests : GameTest
{
	/// <summary>
	/// These are the tutorial keys the paint scene sets. TheSecondSkipMarksEveryHintSeen expects
	/// every one of them to be 1 after two skips.
	/// </summary>
	static readonly string[] hints = { "PencilLineTutorial", "BucketEraserTutorial", "SprayKatanaTutorial", "StampStickerTutorial", "ColorPickTutorial",
		"MultipencilTutorial", "LineTutorial", "StickerTutorial", "StampTutorial", "BucketTutorial", "EraserTutorial", "SprayTutorial", "BlotTutorial", "PistolTutorial",
		"GunTutorial", "MachineGunTutorial", "MagicStickTutorial", "ToyTutorial", "MedInstrumentTutorial", "HalloweenItemTutorial", "CandyTutorial" };

	// Every hint but the given ones marked as heard.
	static void Seen(params string[] except)
	{
		// Names passed in except stay unset, so only their hints can still play.
		foreach (string key in hints.Except(except)) PlayerPrefs.SetInt(key, 1);
	}

	/// <summary>
	/// The half-second wait lets the group panel settle.
	/// AToolButtonDoesNothingWhileItsPanelIsStillSlidingIn shows that an earlier tap is ignored.
	/// </summary>
	static void Pick(string group, string tool) { Run("tap " + group, "wait 0.5", "tap " + tool); }

	static bool Shown(string panel)
	{
		// Both show and shownNow count as shown.
		PanelAlign.PanelState state = PanelAlign.GetPanel(panel).currentPanelState;
		return state == PanelAlign.PanelState.show || state == PanelAlign.PanelState.shownNow;
	}

	// A canvas pixel; the canvas's (0, 0) is the screen's (240, 110).
	static Color Px(int x, int y) { return GameObject.Find("Background").GetComponent<Image>().sprite.texture.GetPixel(x, y); }

	/// <summary>
	/// Only layer 0's current state is checked.
	/// </summary>
	static bool Playing(string state, string name) { return Find<Animator>(name).GetCurrentAnimatorStateInfo(0).IsName(state); }

	[Fact]
	public void ToolGroupsOpenTheirPanelAndTheFirstTutorialBlocksTapsUntilSkipped()
	{
		// The first group tap opens its panel and plays hp-30. While that tutorial runs,
		// Button_Line leaves the tool at Brush.
		Run("scene paint", "tap Button_Pencil_Line");
		Assert.True(Shown("Pencil_Line_Panel"));
		Assert.Contains("hp-30", Heard(1.5f));
		Run("tap Button_Line");
		Assert.Equal(Tool.Brush, Painter.instance.tool);
		// Skipping marks only PencilLineTutorial and silences every hp- clip for the next 3
		// seconds.
		Run("tap SkipButton");
		Assert.True(Playing("SkipOut", "SettingsOverflowHolder"));
		Assert.DoesNotContain(Heard(3), clip => clip.StartsWith("hp-"));
		Assert.Equal(1, PlayerPrefs.GetInt("PencilLineTutorial"));
		Assert.Equal(0, PlayerPrefs.GetInt("BucketEraserTutorial"));
		// Once Seen marks every hint, Button_Line does pick Line.
		Seen();
		Run("tap Button_Line");
		Assert.Equal(Tool.Line, Painter.instance.tool);

		string[] groups = { "Button_Pencil_Line", "Button_Bucket_Eraser", "Button_Spray_Katana", "Button_Stamps", "Button_Pencil_Line_Other" };
		string[] panels = { "Pencil_Line_Panel", "Bucket_Eraser_Panel", "Spray_Katana_Panel", "Stamp_Panel", "All_Tools_Panel" };
		// Each group tap shows its own panel and hides the other four: panel j is shown exactly
		// when j equals i.
		for (int i = 0; i < groups.Length; i++)
		{
			Run("tap " + groups[i], "wait 0.5");
			for (int j = 0; j < panels.Length; j++) Assert.Equal(i == j, Shown(panels[j]));
		}
	}

	[Fact]
	public void EachToolButtonPicksItsToolClosesThePanelsAndTurnsPaintingOn()
	{
		// Only the bucket hint is left unheard, so the first bucket pick plays hp-42 and the
		// second does not.
		Seen("BucketTutorial");
		Run("scene paint");
		Pick("Button_Bucket_Eraser", "Button_Bucket");
		Assert.Contains("hp-42", Heard(2));
		Pick("Button_Bucket_Eraser", "Button_Bucket");
		Assert.DoesNotContain("hp-42", Heard(2));

		var tools = new[] {
			("Button_Pencil_Line", "Button_Multipencil", Tool.Multipencil), ("Button_Pencil_Line", "Button_Line", Tool.Line),
			("Button_Pencil_Line", "Button_Pencil", Tool.Brush), ("Button_Bucket_Eraser", "Button_Bucket", Tool.Bucket),
			("Button_Bucket_Eraser", "Button_Eraser", Tool.Eraser), ("Button_Spray_Katana", "Button_Spray", Tool.Spray),
			("Button_Spray_Katana", "Button_Blot", Tool.Blot), ("Button_Spray_Katana", "Button_Pistol", Tool.Pistol),
			("Button_Spray_Katana", "Button_Gun", Tool.Gun), ("Button_Spray_Katana", "Button_MachineGun", Tool.MachineGun),
			("Button_Spray_Katana", "Button_MagicStick", Tool.MagicStick), ("Button_Spray_Katana", "Button_Toy", Tool.Toy),
			("Button_Spray_Katana", "Button_MedInstrument", Tool.MedInstrument), ("Button_Spray_Katana", "Button_HalloweenItem", Tool.HalloweenItem),
			("Button_Spray_Katana", "Button_Candy", Tool.Candy), ("Button_Stamps", "Button_Stamp", Tool.Stamp) };
		// Each pick must set its tool, turn painting on and leave every panel hidden except
		// Stamp_Panel_Items. The stamp pick comes last, so that panel is still open at the end.
		// The p.name argument names the failing panel.
		foreach (var (group, button, tool) in tools)
		{
			Pick(group, button);
			Run("wait 0.5");
			Assert.Equal(tool, Painter.instance.tool);
			Assert.True(Painter.instance.paint);
			Assert.All(Object.FindObjectsOfType<PanelAlign>().Where(p => p.name != "Stamp_Panel_Items"), p => Assert.False(Shown(p.name), p.name));
		}
		Assert.True(Shown("Stamp_Panel_Items"));
	}

	[Fact]
	public void SizeButtonsSetTheBrushWidthAndMarkTheChosenSize()
	{
		Seen();
		Run("scene paint");
		string[] sizes = { "Button_SizeSmall", "Button_SizeMedium", "Button_SizeBig" };
		int[] widths = { 10, 17, 25 };
		for (int i = 0; i < sizes.Length; i++)
		{
			// Stroke i runs along canvas row y = 60 + 100i, that is screen y + 110. The medium
			// stroke, for example, goes from screen (300, 270) to (600, 270) on canvas row 160.
			// Counting non-white rows in a 40-row window at canvas x 200 gives the width: 10, 17
			// or 25, or one less. The chosen button is at full alpha and the others at 0.5.
			Run("call PaintController GameButtons.ShowSizePicker", "wait 0.5", "tap " + sizes[i]);
			Assert.All(sizes, s => Assert.Equal(s == sizes[i] ? 1f : 0.5f, Find<SpriteRenderer>(s).color.a));
			int y = 60 + 100 * i;
			Run("drag 300 " + (y + 110) + " 600 " + (y + 110));
			int painted = Enumerable.Range(y - 20, 40).Count(row => Px(200, row).g < 1f);
			Assert.InRange(painted, widths[i] - 1, widths[i]);
		}
	}

	[Fact]
	public void ColourButtonsSetThePaintColourUnlessStampsLockThem()
	{
		Seen();
		// The stamp tool disables the colour buttons, so blue leaves green. Tapping screen (640,
		// 680) closes the stamp panel, and after that blue takes.
		Run("scene paint", "tap Button_Color_Green");
		Assert.Equal(Color.green, Painter.instance.col);
		Pick("Button_Stamps", "Button_Stamp");
		Run("tap Button_Color_Blue");
		Assert.False(Find<Button>("Button_Color_Blue").interactable);
		Assert.Equal(Color.green, Painter.instance.col);
		Run("tap 640 680", "tap Button_Color_Blue");
		Assert.Equal(Color.blue, Painter.instance.col);
	}

	[Fact]
	public void EachToolPaintsTheCanvasItsWay()
	{
		Seen();
		// The default tool is a red brush. The drag runs from canvas (50, 50) to (250, 50), so
		// (150, 50) is red, and the eraser over the same path whitens rows 35 to 64.
		Run("scene paint", "drag 290 160 490 160");
		Assert.Equal(Color.red, Px(150, 50));
		Pick("Button_Bucket_Eraser", "Button_Eraser");
		Run("drag 290 160 490 160");
		Assert.All(Enumerable.Range(35, 30), y => Assert.Equal(Color.white, Px(150, y)));

		Pick("Button_Pencil_Line", "Button_Multipencil");
		Run("drag 290 200 490 200");
		// The multipencil stroke along canvas row 90 leaves both greenish and bluish pixels.
		Color[] stroke = Enumerable.Range(60, 180).Select(x => Px(x, 90)).ToArray();
		Assert.Contains(stroke, c => c.g > 0.5f && c.b < 0.5f);
		Assert.Contains(stroke, c => c.b > 0.5f && c.g < 0.5f);

		Pick("Button_Spray_Katana", "Button_Spray");
		Run("drag 290 520 490 520");
		// The spray along canvas row 410 leaves 20 to 600 red pixels in rows 400 to 419, yet row
		// 416 stays white across the span.
		int dots = Enumerable.Range(60, 180).Sum(x => Enumerable.Range(400, 20).Count(y => Px(x, y) == Color.red));
		Assert.InRange(dots, 20, 600);
		Assert.All(Enumerable.Range(60, 180), x => Assert.Equal(Color.white, Px(x, 416)));

		// The line runs from canvas (60, 440) to (260, 480). At x 160, halfway along, it passes y
		// 460, which is red, while row 440 at that column stays white.
		Pick("Button_Pencil_Line", "Button_Line");
		Run("drag 300 550 500 590");
		Assert.Equal(Color.red, Px(160, 460));
		Assert.Equal(Color.white, Px(160, 440));

		Pick("Button_Bucket_Eraser", "Button_Bucket");
		// The bucket at canvas (400, 250) turns the filled area red, including (210, 126), while
		// (100, 250) stays white.
		Run("tap 640 360");
		Assert.Equal(Color.red, Px(400, 250));
		Assert.Equal(Color.red, Px(210, 126));
		Assert.Equal(Color.white, Px(100, 250));

		Pick("Button_Spray_Katana", "Button_Blot");
		// The blue blot at canvas (700, 250) colours that pixel but not the one 20 pixels to the
		// right.
		Run("tap Button_Color_Blue", "tap 940 360");
		Assert.Equal(Color.blue, Px(700, 250));
		Assert.Equal(Color.white, Px(720, 250));

		Pick("Button_Stamps", "Button_Stamp");
		// The stamp at canvas (100, 250) puts Stamp1's centre texel there.
		Run("tap 340 360");
		Assert.Equal(Resources.Load<Texture2D>("Stamps/Stamp1").GetPixel(16, 16), Px(100, 250));
	}

	[Fact]
	public void AStampInTheStampPanelPicksTheStampToolWithThatImage()
	{
		// A 4 by 4 blue texture is registered as Stamp3, so the stamped patch is small: (400, 250)
		// is blue and (403, 250) still white.
		Texture2D blue = new Texture2D(4, 4);
		blue.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 255, 255), 16).ToArray());
		Resources.Register("Stamps/Stamp3", blue);
		Seen();
		Run("scene paint");
		Pick("Button_Stamps", "Button_Stamp");
		Run("wait 0.5", "tap Stamp3", "wait 0.5");
		Assert.Equal(Tool.Stamp, Painter.instance.tool);
		Assert.False(Shown("Stamp_Panel_Items"));
		Run("tap 640 360");
		Assert.Equal(Color.blue, Px(400, 250));
		Assert.Equal(Color.white, Px(403, 250));
	}

	[Fact]
	public void AStickerIsPlacedMovedScaledRecolouredDeletedAndBakedIntoTheCanvas()
	{
		Seen();
		Run("scene paint");
		Pick("Button_Stamps", "Button_Sticker");
		// A new sticker is named after its entry, sits under Contour at the world origin, and is
		// destroyed within 2.1 seconds of delete.
		Run("wait 0.5", "tap ColorfulEntry1");
		StickerItem first = StickerController.instance.currentActiveStickerItem;
		Assert.Equal("ColorfulSticker1", first.name);
		Assert.Equal("Contour", first.transform.parent.name);
		Assert.Equal(Vector3.zero, first.transform.position);
		Run("tap DeleteCurrentSticker", "wait 2.1");
		Assert.False(first);

		Pick("Button_Stamps", "Button_Sticker");
		// This sticker is dragged aside and later serves as the idle one that is never baked.
		Run("wait 0.5", "tap ColorfulEntry1", "drag 640 360 400 250 1");
		Transform idle = StickerController.instance.currentActiveStickerItem.transform;
		Run("call StickerTypePanel PanelAlign.ShowPanel", "wait 0.5", "tap Button_StickerWhite", "wait 0.5");
		Assert.True(Shown("Sticker_Panel_Items_White"));
		Run("tap WhiteEntry1");
		StickerItem sticker = StickerController.instance.currentActiveStickerItem;
		Assert.Equal("WhiteSticker1", sticker.name);
		Assert.Equal(StickerItem.StickerState.onSceneEditNow, sticker.currentStickerState);
		// At 72 screen pixels per world unit, the figure used for x below, 144 pixels is 2 units.
		// The range allows 1.5 to 2.
		Run("drag 640 360 784 360 2");
		Assert.InRange(sticker.transform.position.x, 1.5f, 2f);
		Run("tap Button_Color_Blue");
		Assert.Equal(Color.blue, sticker.fillImage.color);
		// The scale follows the ratio of the pinch spreads: 250 / 100 = 2.5, then 300 / 100 = 3.
		Run("pinch 640 360 100 250");
		Assert.Equal(2.5f, sticker.transform.localScale.x, 3);
		Run("pinch 640 360 100 300");
		Assert.Equal(3f, sticker.transform.localScale.x);
		// A tap elsewhere ends editing and hides the delete button.
		Run("tap 300 200");
		Assert.Equal(StickerItem.StickerState.onSceneIdle, sticker.currentStickerState);
		Assert.False(sticker.GetComponentsInChildren<Transform>(true).First(t => t.name == "DeleteCurrentSticker").gameObject.activeSelf);

		// The world x becomes a canvas column at 72 pixels per unit around column 400, so world x
		// 2 gives column 544.
		int x = (int)(400 + sticker.transform.position.x * 72);
		// At 3 seconds the canvas is still white there. By 5 the sticker is baked in blue and its
		// images are faded to zero alpha. By 7 the edited sticker is destroyed, while the idle one
		// is neither baked nor destroyed.
		Run("wait 3");
		Assert.Equal(Color.white, Px(x, 250));
		Run("wait 2");
		Assert.Equal(Color.blue, Px(x, 250));
		Assert.All(sticker.GetComponentsInChildren<Image>(), image => Assert.Equal(0f, image.color.a));
		Assert.Equal(Color.white, Px((int)(400 + idle.position.x * 72), (int)(250 + idle.position.y * 72)));
		Run("wait 2");
		Assert.False(sticker);
		Assert.True(idle);
	}

	[Fact]
	public void PanelsSlideFromTheirEdgeFollowTheCameraDrawAboveAndHidePanelsClosesThem()
	{
		Seen();
		Run("scene paint");
		string[] panels = { "Pencil_Line_Panel", "Bucket_Eraser_Panel", "Spray_Katana_Panel", "Stamp_Panel", "StickerTypePanel" };
		int[] orders = { 100, 200, 200, 200, 600 };
		for (int i = 0; i < panels.Length; i++)
			Assert.All(Find<Transform>(panels[i]).GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(orders[i], r.sortingOrder));

		Transform pencil = Find<Transform>("Pencil_Line_Panel");
		// The hidden left panel sits at screen x -384 and slides to 256 when opened. It goes back
		// when the stamps panel opens at 1152.
		Assert.Equal(-384f, Camera.main.WorldToScreenPoint(pencil.position).x, 1);
		Run("tap Button_Pencil_Line", "wait 0.5");
		Assert.Equal(256f, Camera.main.WorldToScreenPoint(pencil.position).x, 1);
		Run("call PaintController GameButtons.ShowStampsPanel", "wait 0.5");
		Assert.Equal(-384f, Camera.main.WorldToScreenPoint(pencil.position).x, 1);
		Assert.Equal(1152f, Camera.main.WorldToScreenPoint(Find<Transform>("Stamp_Panel_Items").position).x, 1);
		// Stamp1 draws at order 100 while its panel is open and at 0 after it closes.
		Assert.Equal(100, Find<SpriteRenderer>("Stamp1").sortingOrder);
		Run("tap 640 680", "wait 0.5");
		Assert.Equal(0, Find<SpriteRenderer>("Stamp1").sortingOrder);

		Run("call PaintController HidePanels.Hide BrushSizePanel", "wait 0.5");
		Assert.True(Playing("SizePanel", "BrushSizePanel"));
		// Called with no argument, Hide plays the back animations of the size and colour panels,
		// closes the pencil panel, leaves no ShadesPanel and keeps painting on.
		Run("call ColorPanel Animator.Play MainColorPanel", "tap Button_Pencil_Line", "call PaintController HidePanels.Hide", "wait 0.5");
		Assert.True(Playing("SizePanelBack", "BrushSizePanel") && Playing("MainColorPanelBack", "ColorPanel"));
		Assert.False(GameObject.Find("ShadesPanel"));
		Assert.True(Painter.instance.paint);

		// After the camera moves and zooms to size 7.5, the panel keeps its screen point and is
		// scaled 1.5 times.
		Camera.main.transform.position = new Vector3(3, 1, -10);
		Camera.main.orthographicSize = 7.5f;
		Run("wait 0.5");
		Assert.Equal(new Vector3(256, 360, 10), Camera.main.WorldToScreenPoint(pencil.position));
		Assert.Equal(1.5f, pencil.localScale.x);

		// A bottom panel slides up from the bottom edge and back down.
		Transform bottom = Find<Transform>("All_Tools_Panel");
		// A bottom panel sits at screen y 144 when shown and at -216 when hidden.
		bottom.GetComponent<PanelAlign>().currentPanelType = PanelAlign.PanelType.bottom;
		Run("call All_Tools_Panel PanelAlign.ShowPanel", "wait 0.5");
		Assert.Equal(new Vector3(640, 144, 10), Camera.main.WorldToScreenPoint(bottom.position));
		Run("call All_Tools_Panel PanelAlign.HidePanel", "wait 0.5");
		Assert.Equal(new Vector3(640, -216, 10), Camera.main.WorldToScreenPoint(bottom.position));
	}

	[Fact]
	public void ADragOnAListScrollsItAndKeepsThePanelsOpen()
	{
		Seen();
		Run("scene paint", "call PaintController GameButtons.ShowStampsPanel", "wait 0.5");
		Transform content = Find<Transform>("Stamp_Panel_Items/Content");
		float y = content.position.y;
		// A 144-pixel drag inside the list moves its content down 2 world units, at 72 pixels
		// each, without closing panels or turning painting off.
		Run("drag 1152 400 1152 256", "wait 0.5");
		Assert.Equal(y - 2, content.position.y, 3);
		Assert.True(Shown("Stamp_Panel_Items"));
		Assert.True(Painter.instance.paint);
		Run("tap 640 680", "wait 0.5");
		Assert.False(Shown("Stamp_Panel_Items"));
	}

	[Fact]
	public void SaveSpeaksTheSaveLinesAndStoresTheDrawingInTheGallery()
	{
		Seen();
		Run("scene paint");
		Pick("Button_Bucket_Eraser", "Button_Bucket");
		// Filling and saving plays hp-66 and hp-67 and writes one 800 by 500 PNG that keeps the
		// red fill and the white pixel at (100, 250).
		Run("tap 640 360", "save");
		Assert.Subset(Heard(3), new[] { "hp-66", "hp-67" }.ToHashSet());
		string file = Assert.Single(Directory.GetFiles(GalleryFolder));
		Assert.Matches(@"^myArt_.*\.png$", Path.GetFileName(file));
		GalleryImageParams listed = Assert.Single(GalleryReader.instance.LoadAllFilesFromDir());
		Assert.Equal(Path.GetFileName(file), Path.GetFileName(listed.imagePath));
		Texture2D saved = listed.currentSpriteImage.texture;
		Assert.Equal(new[] { 800, 500 }, new[] { saved.width, saved.height });
		Assert.Equal(Color.red, saved.GetPixel(400, 250));
		Assert.Equal(Color.white, saved.GetPixel(100, 250));
	}

	[Fact]
	public void AToolButtonDoesNothingWhileItsPanelIsStillSlidingIn()
	{
		Seen();
		// The tap comes before the panel settles, so the tool stays Brush and the panel stays
		// open.
		Run("scene paint", "tap Button_Pencil_Line", "tap 256 403");
		Assert.Equal(Tool.Brush, Painter.instance.tool);
		Assert.True(Shown("Pencil_Line_Panel"));
	}

	[Fact]
	public void TheSecondSkipMarksEveryHintSeen()
	{
		// The first skip marks only the current hint. A second skip, during the bucket hint, sets
		// every key, and no hint clip follows.
		Run("scene paint", "tap Button_Pencil_Line", "wait 1", "tap SkipButton");
		Assert.Equal(new[] { "PencilLineTutorial" }, hints.Where(k => PlayerPrefs.GetInt(k) == 1));
		Run("tap Button_Bucket_Eraser");
		Assert.Contains("hp-40", Heard(1.5f));
		Run("tap SkipButton");
		Assert.All(hints, k => Assert.Equal(1, PlayerPrefs.GetInt(k)));
		Run("tap Button_Bucket");
		Assert.Equal(Tool.Bucket, Painter.instance.tool);
		Assert.DoesNotContain(Heard(2), clip => clip.StartsWith("hp-"));
	}

	[Fact]
	public void NothingIsPaintedWhilePaintingIsOffOrUnderAButton()
	{
		Seen();
		// A tap right after the group tap paints nothing. After 0.2 seconds the same tap paints.
		Run("scene paint", "tap Button_Pencil_Line", "tap 640 360");
		Assert.Equal(Color.white, Px(400, 250));
		Run("wait 0.2", "tap 640 360");
		Assert.True(Px(400, 250).g < 0.5f);

		// The drag runs from canvas x 160 leftwards to -90 with the pencil panel open. Columns 70
		// to 149 are red, and columns 0 to 44 under the panel stay white.
		Run("call Pencil_Line_Panel PanelAlign.ShowPanel", "wait 0.5", "drag 400 576 150 576");
		Assert.All(Enumerable.Range(70, 80), x => Assert.Equal(Color.red, Px(x, 466)));
		Assert.All(Enumerable.Range(0, 45), x => Assert.Equal(Color.white, Px(x, 466)));
	}

	[Fact]
	public void AStickerThatIsNotColourEditableKeepsItsColour()
	{
		Seen();
		Run("scene paint");
		Pick("Button_Stamps", "Button_Sticker");
		// ColorfulSticker1 keeps its fill of (1, 0.5, 0) when blue is tapped, and Painter's colour
		// stays red.
		Run("wait 0.5", "tap ColorfulEntry1", "drag 640 360 640 250 1", "tap Button_Color_Blue");
		StickerItem sticker = StickerController.instance.currentActiveStickerItem;
		Assert.Equal(StickerItem.StickerState.onSceneEditNow, sticker.currentStickerState);
		Assert.Equal(new Color(1, 0.5f, 0), sticker.fillImage.color);
		Assert.Equal(Color.red, Painter.instance.col);
	}

	[Fact]
	public void HideAllPanelsSparesANeverHidePanel()
	{
		Seen();
		Run("scene paint");
		// The colour picker is marked never-hide, so tapping screen (640, 680) closes the pencil
		// panel but leaves the picker shown.
		PanelAlign.GetPanel("ButtonColorPickerPanel").isNeverHide = true;
		Run("call PaintController GameButtons.ShowColorPicker", "tap Button_Pencil_Line", "wait 0.5");
		Assert.True(Shown("ButtonColorPickerPanel") && Shown("Pencil_Line_Panel"));
		Run("tap 640 680", "wait 0.5");
		Assert.True(Shown("ButtonColorPickerPanel"));
		Assert.False(Shown("Pencil_Line_Panel"));
	}
}
