/*
 * Drives the gallery scene through the shared command runner and checks its frames, panels, saved
 * settings, idle characters and voice clips. Each test seeds the gallery folder or PlayerPrefs,
 * enters the gallery with a scene command, then taps and waits. It reads the result back through
 * Row and State, which point at GalleryController's element list and scene state. PlayerPrefs keys
 * SceneElement_N and SceneElement_N_frame tie frame N to a drawing path and a frame style, and a
 * reload of the scene shows what was restored from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GalleryTests : GameTest
{
	/// <summary>
	/// Row and State read GalleryController.instance on every use, so after a scene reload or
	/// SaveFramesCount they see the new list rather than one captured earlier.
	/// </summary>
	static List<SceneElement> Row { get { return GalleryController.instance.list_SceneElement; } }
	static GalleryController.SceneState State { get { return GalleryController.instance.currentSceneState; } }

	/// <summary>
	/// The true argument makes inactive children count as well, so a hidden Locker or frame style
	/// is still found and its activeSelf can be checked. Null comes back only when no descendant
	/// has that name, which the Assert.Null checks on replaced styles rely on.
	/// </summary>
	static GameObject Child(Component parent, string name)
	{
		return parent.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
	}

	/// <summary>
	/// Single throws unless exactly one PlayerController has PlayerType.player, so the two extra
	/// characters can never be taken for the player.
	/// </summary>
	static Transform Player
	{
		get { return UnityEngine.Object.FindObjectsOfType<PlayerController>().Single(p => p.playerType == PlayerType.player).transform; }
	}

	/// <summary>
	/// Test drawings are a single colour, so one texel near the corner is enough to tell which
	/// drawing a renderer shows.
	/// </summary>
	static Color Shown(SpriteRenderer renderer) { return renderer.sprite.texture.GetPixel(1, 1); }

	// SaveImage names files by the wall clock's second.
	static void SaveDrawings(params Color[] colors)
	{
		for (int i = 0; i < colors.Length; i++)
		{
			// Two saves within one second would share a file name, so every save after the first
			// waits a second and each colour gets its own file.
			if (i > 0) Thread.Sleep(1000);
			GalleryReader.instance.SaveImage(Drawing(colors[i]));
		}
	}

	[Fact]
	public void G1_OpensSixFramesFourOpenWithTheirSavedDrawingAndStyle()
	{
		SaveDrawings(Color.red);
		string file = Directory.GetFiles(GalleryFolder).Single();
		// Frame 2 gets the saved drawing and the third style, so its restored state differs from
		// the default Frame1 worn by every other frame in the loop below.
		PlayerPrefs.SetString("SceneElement_2", file);
		PlayerPrefs.SetString("SceneElement_2_frame", "Frame3");
		Run("scene gallery");
		// Heard steps 8 seconds of frames, 480 at 60 per second, and collects the names of clips
		// playing on any of them.
		HashSet<string> heard = Heard(8);

		Assert.Equal(6, Row.Count);
		for (int i = 0; i < 6; i++)
		{
			// Frames 0 to 3 are open and 4 and 5 locked, and for each index the lock flag must
			// agree with whether the Locker child is visible.
			Assert.Equal(i >= 4, Row[i].isElementLocked);
			Assert.Equal(i >= 4, Child(Row[i], "Locker").activeSelf);
			// Each label shows its list index as text, so Row order matches the SceneElement_N
			// numbering.
			Assert.Equal(i.ToString(), Row[i].GetComponentInChildren<TextMesh>().text);
			Assert.NotNull(Child(Row[i], i == 2 ? "Frame3" : "Frame1"));
		}
		Assert.Equal(Color.red, Shown(Row[2].currentMainImage));
		// An open frame with no saved drawing has no sprite at all, not a blank one.
		Assert.Null(Row[1].currentMainImage.sprite);
		// The images panel built during loading has exactly one active entry. Only file names are
		// compared, so a relative path and a full path still match.
		Assert.Equal(Path.GetFileName(file), Path.GetFileName(Find<PanelImages>("PanelImages").GetComponentsInChildren<GalleryImageParams>(true).Single(g => g.gameObject.activeSelf).imagePath));
		Assert.Subset(heard, new HashSet<string> { "hp-15", "hp-17", "hp-18" });
		// With a drawing saved, hp-16 is not heard. The empty-folder first visit in
		// GuideMissesTheDrawings does hear it.
		Assert.DoesNotContain("hp-16", heard);
	}

	[Fact]
	public void ImagePanelBuiltAgainHoldsEveryDrawing()
	{
		SaveDrawings(Color.red);
		Run("scene gallery");
		// The closed panel, its short first row and the rows of the last build are all reused.
		for (int i = 1; i <= 3; i++) File.WriteAllBytes(Path.Combine(GalleryFolder, "drawing" + i + ".png"), Drawing(Color.blue));
		// InitPanel runs twice over four files. The sorted slot names must equal the folder's
		// files one to one, so a slot doubled or left over from the earlier build fails the check.
		PanelImages.instance.InitPanel(GalleryReader.instance.LoadAllFilesFromDir());
		PanelImages.instance.InitPanel(GalleryReader.instance.LoadAllFilesFromDir());
		Run("tap SceneElement_0", "wait 0.5", "tap ButtonImages", "wait 0.5");
		Assert.Equal(Directory.GetFiles(GalleryFolder).Select(Path.GetFileName).OrderBy(n => n),
			Find<Transform>("PanelImageObj").GetComponentsInChildren<GalleryImageParams>().Select(g => Path.GetFileName(g.imagePath)).OrderBy(n => n));
	}

	[Fact]
	public void G2_ArrowsWalkToTheNextFrameAndBack()
	{
		// Both arrows stay disabled for the whole move: they are still off 4 seconds after the tap
		// and back on by 6.
		Run("scene gallery", "tap ButtonNext");
		Button next = Find<Button>("ButtonNext"), prev = Find<Button>("ButtonPrev");
		Assert.False(next.interactable || prev.interactable);
		Run("wait 4");
		Assert.False(next.interactable || prev.interactable);
		Run("wait 2");
		// Frames stand 20 units apart on x, so frame 1 sits at x 20. The camera follows at z -10,
		// and the player stands 3 units below the frame.
		Assert.Equal(new Vector3(20, 0, 0), Find<Transform>("SceneElement_1").position);
		Assert.Equal(new Vector3(20, 0, -10), Camera.main.transform.position);
		Assert.Equal(new Vector3(20, -3, 0), Player.position);
		Assert.True(next.interactable && prev.interactable);

		// ButtonPrev from frame 1 takes the same six seconds back to frame 0 at x 0.
		Run("tap ButtonPrev", "wait 6");
		Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
		Assert.Equal(new Vector3(0, -3, 0), Player.position);
		Assert.True(next.interactable && prev.interactable);
	}

	[Fact]
	public void G3_TapOnTheActiveFrameOpensTheFrameMenuWithHandHints()
	{
		// The frame is tapped after a 10-second wait. 1.5 seconds later the state is
		// PanelFirstMenu, and its panel may report either show or shownNow.
		Run("scene gallery", "wait 10", "tap SceneElement_0", "wait 1.5");
		Assert.Equal(GalleryController.SceneState.PanelFirstMenu, State);
		Assert.Contains(Find<PanelAlign>("PanelFirstMenu").currentPanelState, new[] { PanelAlign.PanelState.show, PanelAlign.PanelState.shownNow });
		Assert.True(Find<Animator>("ButtonFrames/Hand").GetCurrentAnimatorStateInfo(0).IsName("Hand"));
		// Nine seconds later the hint has passed to the images button, which plays HandOut, and
		// FramesImagesTutorial is 1.
		Run("wait 9");
		Assert.True(Find<Animator>("ButtonImages/Hand").GetCurrentAnimatorStateInfo(0).IsName("HandOut"));
		Assert.Equal(1, PlayerPrefs.GetInt("FramesImagesTutorial"));
		// Once the key is set, reopening the menu plays HandOut on the frames hand rather than
		// Hand.
		Run("tap PanelFirstMenu/ButtonClosePanel", "tap SceneElement_0", "wait 1.5");
		Assert.True(Find<Animator>("ButtonFrames/Hand").GetCurrentAnimatorStateInfo(0).IsName("HandOut"));
	}

	[Fact]
	public void G4_ChosenDrawingHangsInTheActiveFrameAndIsRestored()
	{
		SaveDrawings(Color.red);
		// With one saved drawing, Slot0 in the images panel holds the red one.
		Run("scene gallery", "tap SceneElement_0", "wait 0.5", "tap ButtonImages", "wait 0.5", "tap Slot0", "wait 3");
		Assert.Equal(GalleryController.SceneState.main, State);
		// Any child renderer showing red at the main image's position passes, so the check does
		// not depend on which renderer carries the picture.
		Assert.Contains(Row[0].GetComponentsInChildren<SpriteRenderer>(), r => r.sprite != null && Shown(r) == Color.red && r.transform.position == Row[0].currentMainImage.transform.position);
		// GetFullPath turns the stored path into the absolute form that Directory.GetFiles returns
		// for the absolute gallery folder.
		Assert.Equal(Directory.GetFiles(GalleryFolder).Single(), Path.GetFullPath(PlayerPrefs.GetString("SceneElement_0")));

		// After a reload the drawing comes back from the pref and the file, on frame 0 only.
		Run("scene gallery");
		Assert.Equal(Color.red, Shown(Row[0].currentMainImage));
		Assert.Null(Row[1].currentMainImage.sprite);
	}

	[Fact]
	public void G5_ChosenFrameStyleIsWornSavedAndRestored()
	{
		// FrameSlot1, the second style slot, gives Frame2. Because Child also searches inactive
		// objects, the null check proves Frame1 is gone and not merely hidden.
		Run("scene gallery", "tap SceneElement_0", "wait 0.5", "tap ButtonFrames", "wait 0.5", "tap FrameSlot1");
		// Any one of the four clips heard within 7 seconds is enough.
		HashSet<string> heard = Heard(7);
		Assert.Equal(GalleryController.SceneState.main, State);
		Assert.NotNull(Child(Row[0], "Frame2"));
		Assert.Null(Child(Row[0], "Frame1"));
		Assert.Equal("Frame2", PlayerPrefs.GetString("SceneElement_0_frame"));
		Assert.Contains(heard, c => new[] { "hp-24", "hp-25", "hp-26", "hp-27" }.Contains(c));

		// After a reload the style comes back from SceneElement_0_frame.
		Run("scene gallery");
		Assert.NotNull(Child(Row[0], "Frame2"));
		Assert.Null(Child(Row[0], "Frame1"));
	}

	[Fact]
	public void G6_EachCloseButtonBringsTheGalleryBackToMain()
	{
		Run("scene gallery", "tap SceneElement_0", "wait 0.5", "tap PanelFirstMenu/ButtonClosePanel");
		Assert.Equal(GalleryController.SceneState.main, State);
		Assert.Contains(Find<PanelAlign>("PanelFirstMenu").currentPanelState, new[] { PanelAlign.PanelState.hide, PanelAlign.PanelState.hiddenNow });

		Run("tap SceneElement_0", "wait 0.5", "tap ButtonImages", "wait 0.5");
		// The panel object is kept in a variable before closing, so its activeSelf can still be
		// read after it is switched off.
		GameObject images = Commands.Find("PanelImageObj");
		Run("tap PanelImageObj/ButtonClosePanel");
		Assert.Equal(GalleryController.SceneState.main, State);
		Assert.False(images.activeSelf);

		Run("tap SceneElement_0", "wait 0.5", "tap ButtonFrames", "wait 0.5");
		GameObject frames = Commands.Find("PanelFramesObj");
		Run("tap PanelFramesObj/ButtonClosePanel");
		Assert.Equal(GalleryController.SceneState.main, State);
		Assert.False(frames.activeSelf);
	}

	[Fact]
	public void G7_DeletingADrawingRemovesItsFileAndItsSlot()
	{
		SaveDrawings(Color.red, Color.blue);
		Run("scene gallery", "tap SceneElement_0", "wait 0.5", "tap ButtonImages", "wait 0.5");
		// The path is read before the delete tap removes the slot.
		string deleted = Find<GalleryImageParams>("Slot0").imagePath;
		Run("tap Slot0/ImageCloseButton", "wait 0.5");
		Assert.False(File.Exists(deleted));
		// The reader and the panel each list exactly one drawing, and its file still exists, so
		// only the tapped drawing's file went. The gallery stays in PanelImages.
		Assert.Single(GalleryReader.instance.LoadAllFilesFromDir());
		GalleryImageParams left = Assert.Single(Find<Transform>("PanelImageObj").GetComponentsInChildren<GalleryImageParams>());
		Assert.True(File.Exists(left.imagePath));
		Assert.Equal(GalleryController.SceneState.PanelImages, State);
	}

	[Fact]
	public void G8_LockedFrameAsksTheStoreStaysLockedAndOpensOnSaveFramesCount()
	{
		// From frame 0, ButtonPrev wraps to the last frame, index 5, which starts locked.
		Run("scene gallery", "tap ButtonPrev", "wait 6");
		// Logged captures what the commands print. Calling SaveFramesCount and BuyElementSuccess
		// through the runner prints a refusal for each instead of unlocking, as the unchanged lock
		// and count show.
		string said = Logged("tap SceneElement_5", "wait 0.5", "call GalleryController GalleryController.SaveFramesCount", "call SceneElement_5 SceneElement.BuyElementSuccess");
		SceneElement locked = Find<SceneElement>("SceneElement_5");
		Assert.Contains("unlock_frames_don_not_use_these_frames_are_dumb did not go through", said);
		Assert.Contains("SceneElement.BuyElementSuccess is the store's answer to a paid purchase: only the store calls it", said);
		Assert.True(locked.isElementLocked && Child(locked, "Locker").activeSelf);
		Assert.Equal(3, PlayerPrefs.GetInt("CountSceneElements"));
		Assert.Equal(GalleryController.SceneState.main, State);

		// With the locked frame 5 active, a direct call unlocks frame 5 itself and raises the
		// count from 3 to 4. It also appends a locked seventh frame named SceneElement_6. Compare
		// the next tests, where an open active frame makes frame 4 the one unlocked.
		GalleryController.SaveFramesCount();
		Assert.False(locked.isElementLocked || Child(locked, "Locker").activeSelf);
		Assert.Equal(4, PlayerPrefs.GetInt("CountSceneElements"));
		Assert.Equal(7, Row.Count);
		Assert.True(Row[6].isElementLocked && Child(Row[6], "Locker").activeSelf);
		Assert.Equal("SceneElement_6", Row[6].name);
	}

	[Fact]
	public void G9_IdleCharactersComeOutAndTheNextMoveSendsThemAway()
	{
		// At 9.5 seconds neither extra character is busy. By 15 seconds both are, standing 4 units
		// either side of frame 0 at the player's height, while the player stays free.
		Run("scene gallery", "wait 9.5");
		PlayerController[] others = { Find<PlayerController>("Character1"), Find<PlayerController>("Character2") };
		Assert.All(others, c => Assert.False(c.isBusy));
		Run("wait 5.5");
		Assert.All(others, c => Assert.True(c.isBusy));
		Assert.Equal(new[] { new Vector3(-4, -3, 0), new Vector3(4, -3, 0) }, others.Select(c => c.transform.position).OrderBy(p => p.x));
		Assert.False(Player.GetComponent<PlayerController>().isBusy);

		// The move clears both busy flags at once, and 5.5 seconds later both characters are
		// parked at (-100, -300, 0).
		Run("tap ButtonNext");
		Assert.All(others, c => Assert.False(c.isBusy));
		Run("wait 5.5");
		Assert.All(others, c => Assert.Equal(new Vector3(-100, -300, 0), c.transform.position));
	}

	[Fact]
	public void G10_MenuButtonAndEscapeLeaveAndZClearsTheSettings()
	{
		// ButtonMenu and Escape each load the menu. The gallery controller is destroyed, so
		// Unity's object test on its instance reads false.
		Run("scene gallery", "tap ButtonMenu");
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.False(GalleryController.instance);
		Run("scene gallery", "key Escape");
		Assert.Equal("menu", SceneManager.GetActiveScene().name);

		// Six seconds in, both keys exist, and the Z key deletes both.
		Run("scene gallery", "wait 6");
		Assert.True(PlayerPrefs.HasKey("CountSceneElements") && PlayerPrefs.HasKey("GalleryTutorial"));
		Run("key Z");
		Assert.False(PlayerPrefs.HasKey("CountSceneElements") || PlayerPrefs.HasKey("GalleryTutorial"));
	}

	[Fact]
	public void G11_SavedDrawingIsWrittenToTheGalleryFolderAndListed()
	{
		// Only the menu scene is loaded here, and the reader works on the gallery folder directly.
		GalleryReader.instance.SaveImage(Drawing(Color.green));
		string file = Assert.Single(Directory.GetFiles(GalleryFolder));
		Assert.Matches(@"^myArt_.+\.png$", Path.GetFileName(file));
		GalleryImageParams listed = Assert.Single(GalleryReader.instance.LoadAllFilesFromDir());
		// The listed path may be relative, hence GetFullPath. Texel (4, 4) lies inside the 8 by 8
		// test drawing.
		Assert.Equal(file, Path.GetFullPath(listed.imagePath));
		Assert.Equal(Color.green, listed.currentSpriteImage.texture.GetPixel(4, 4));

		// A file that is no picture hides no drawing beside it.
		File.WriteAllText(Path.Combine(GalleryFolder, ".nomedia"), "");
		// An ordinal sort puts ".nomedia" first, because '.' sorts before letters. Both files are
		// listed, so the drawing is still found next to the non-picture file.
		Assert.Equal(new[] { ".nomedia", Path.GetFileName(file) }, GalleryReader.instance.LoadAllFilesFromDir().Select(g => Path.GetFileName(g.imagePath)).OrderBy(n => n, StringComparer.Ordinal));
	}

	[Fact]
	public void ArrowsWrapAtBothEndsOfTheRow()
	{
		// Prev from frame 0 places frame 5 at x -20, one spacing left of the start, so the camera
		// moves one step rather than across the row.
		Run("scene gallery", "tap ButtonPrev", "wait 6");
		Assert.Equal(new Vector3(-20, 0, 0), Find<Transform>("SceneElement_5").position);
		Assert.Equal(new Vector3(-20, 0, -10), Camera.main.transform.position);
		Run("tap ButtonNext", "wait 6");
		Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);

		// Six Next taps from frame 0 go round all six frames. Frame 0 is then placed at x 120, six
		// spacings of 20 along, so positions keep growing instead of jumping back.
		for (int i = 0; i < 6; i++) Run("tap ButtonNext", "wait 6");
		Assert.Equal(new Vector3(120, 0, 0), Find<Transform>("SceneElement_0").position);
		Assert.Equal(new Vector3(120, 0, -10), Camera.main.transform.position);
		Assert.True(Find<Button>("ButtonNext").interactable);
	}

	[Fact]
	public void SaveFramesCountOnAnOpenFrameUnlocksTheFirstLockedOneAndAppendsALockedOne()
	{
		Run("scene gallery");
		// With open frame 0 active, the first locked frame, 4, opens and a locked seventh frame is
		// appended, while 5 and 6 stay locked.
		GalleryController.SaveFramesCount();
		Assert.Equal(7, Row.Count);
		Assert.False(Row[4].isElementLocked || Child(Row[4], "Locker").activeSelf);
		Assert.True(Row[5].isElementLocked && Row[6].isElementLocked);
		// Existing frames keep their places: frame 0 stays at the origin, and one Next still
		// reaches frame 1 at x 20.
		Assert.Equal(new Vector3(0, 0, 0), Row[0].transform.position);
		Run("tap ButtonNext", "wait 6");
		Assert.Equal(new Vector3(20, 0, 0), Row[1].transform.position);

		// After a reload all seven frames remain, and exactly those numbered above 4 are locked.
		Run("scene gallery");
		Assert.Equal(7, Row.Count);
		Assert.All(Row, se => Assert.Equal(se.sceneElementNumber > 4, se.isElementLocked));
	}

	[Fact]
	public void UnknownSavedFrameFallsBackToTheFirstStyleAndLockedFramesShowNoDrawing()
	{
		SaveDrawings(Color.red);
		string file = Directory.GetFiles(GalleryFolder).Single();
		// An unknown style name falls back to Frame1. Locked frame 4 still wears its saved Frame2
		// but shows no drawing despite its saved path.
		PlayerPrefs.SetString("SceneElement_1_frame", "Gone");
		PlayerPrefs.SetString("SceneElement_4", file);
		PlayerPrefs.SetString("SceneElement_4_frame", "Frame2");
		Run("scene gallery");
		Assert.NotNull(Child(Row[1], "Frame1"));
		Assert.NotNull(Child(Row[4], "Frame2"));
		Assert.Null(Row[4].currentMainImage.sprite);
	}

	[Fact]
	public void PanelsIgnoreTapsForTheirFirstMoment()
	{
		SaveDrawings(Color.red);
		// Slot0 is tapped with no wait after ButtonImages, so the gallery stays in PanelImages and
		// writes no pref. The frames panel below behaves the same way.
		Run("scene gallery", "tap SceneElement_0", "wait 0.5", "tap ButtonImages", "tap Slot0");
		Assert.Equal(GalleryController.SceneState.PanelImages, State);
		Assert.False(PlayerPrefs.HasKey("SceneElement_0"));
		Run("tap PanelImageObj/ButtonClosePanel", "tap SceneElement_0", "wait 0.5", "tap ButtonFrames", "tap FrameSlot1");
		Assert.Equal(GalleryController.SceneState.PanelFrames, State);
		Assert.False(PlayerPrefs.HasKey("SceneElement_0_frame"));
	}

	[Fact]
	public void GuideMissesTheDrawingsAndGivesTheTutorialOnlyOnTheFirstVisit()
	{
		Run("scene gallery");
		// In the first 2.5 seconds only hp-15 plays, and in the next 7 seconds hp-16, hp-17 and
		// hp-18 play. A second visit repeats hp-15 and hp-16 within 9 seconds but not hp-17.
		Assert.Equal(new HashSet<string> { "hp-15" }, Heard(2.5f));
		Assert.Subset(Heard(7), new HashSet<string> { "hp-16", "hp-17", "hp-18" });
		Run("scene gallery");
		HashSet<string> heard = Heard(9);
		Assert.Subset(heard, new HashSet<string> { "hp-15", "hp-16" });
		Assert.DoesNotContain("hp-17", heard);
	}

	[Fact]
	public void IdleCharactersComeBackAtTheNewFrameAfterTheMove()
	{
		// After the move to frame 1 at x 20, the characters return 4 units either side of it, at x
		// 16 and 24.
		Run("scene gallery", "wait 15", "tap ButtonNext", "wait 18");
		PlayerController[] others = { Find<PlayerController>("Character1"), Find<PlayerController>("Character2") };
		Assert.All(others, c => Assert.True(c.isBusy));
		Assert.Equal(new[] { new Vector3(16, -3, 0), new Vector3(24, -3, 0) }, others.Select(c => c.transform.position).OrderBy(p => p.x));
	}
}
