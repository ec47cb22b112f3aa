using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test loads the gallery or paint scene through Run and looks up scene objects by name with
/// Find.
/// </summary>
public class SharedTests : GameTest
{
	[Fact]
	public void LayerControllerSortsByHeightAndTakesInNewRenderers()
	{
		// The wait lets LayerController re-sort after the moves; sorting order grows as the
		// character stands lower, so Character1 at y = -100 gets 40 while Peppa stays at 0.
		Run("scene gallery");
		Find<Transform>("Character1").position = new Vector3(0, -100);
		Find<Transform>("Character2").position = new Vector3(0, -200);
		Run("wait 0.6");
		Assert.Equal(0, Find<SpriteRenderer>("Peppa").sortingOrder);
		Assert.Equal(40, Find<SpriteRenderer>("Character1").sortingOrder);
		Find<Transform>("Peppa").position = new Vector3(0, -400);
		// Peppa now stands lowest at y = -400, so her order rises to 80.
		Run("wait 0.5");
		Assert.Equal(80, Find<SpriteRenderer>("Peppa").sortingOrder);

		SpriteRenderer hat = new GameObject("Hat", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		hat.transform.parent = Find<Transform>("Peppa");
		hat.sortingOrder = 5;
		// This refresh registers the new child renderer; the hat's own order 5 is then added to
		// Peppa's 80, giving 85.
		LayerController.instance.RefreshAllLists_AddNewItems();
		Assert.Equal(85, hat.sortingOrder);
	}

	[Fact]
	public void LowerUpperAndIgnoredWorkersStayApart()
	{
		Run("scene gallery", "wait 0.6");
		LayerWorker peppa = Find<LayerWorker>("Peppa"), first = Find<LayerWorker>("Character1"), second = Find<LayerWorker>("Character2");
		// Character1 gets lower position 1 and ends at -40, while Character2 uses the default
		// position and ends at 0.
		first.lower = second.lower = true;
		first.lowerUpperPosition = 1;
		LayerController.instance.ManualLayerRefresh();
		Assert.Equal(new[] { 0, -40, 0 }, new[] { Order(peppa), Order(first), Order(second) });

		first.lower = false;
		first.upper = true;
		second.ignore = true;
		// Peppa's order is overwritten to 7 so the next assert shows the refresh re-sorting her
		// back to 0; the ignored Character2 keeps its earlier 0.
		peppa.GetComponent<SpriteRenderer>().sortingOrder = 7;
		LayerController.instance.ManualLayerRefresh();
		Assert.Equal(new[] { 0, 120, 0 }, new[] { Order(peppa), Order(first), Order(second) });
	}

	static int Order(LayerWorker worker) { return worker.GetComponent<SpriteRenderer>().sortingOrder; }

	[Fact]
	public void CharacterWalksFacesItsWayStopsAndSits()
	{
		Run("scene gallery", "wait 0.1");
		PlayerController peppa = Find<PlayerController>("Peppa");
		peppa.WalkSetWalkAnimType(WalkAnimType.Run);
		// Walk turns the character toward the target at once, so the y rotation is already 180.
		peppa.Walk("EndPoint1");
		Assert.Equal(180f, peppa.transform.rotation.eulerAngles.y);
		peppa.WalkAddQueue("EndPoint2");
		Run("wait 4");
		// After four seconds both queued targets are reached and the character ends at (4, -3)
		// facing y = 0, with the Run flag cleared.
		Assert.Equal(new Vector2(4, -3), (Vector2)peppa.transform.position);
		Assert.Equal(0f, peppa.transform.rotation.eulerAngles.y);
		Assert.False(peppa.WalkCheck() || peppa.animPlayer.GetBool("Run"));

		peppa.Walk("PlayerPos", 2f);
		Run("wait 2");
		Assert.True(peppa.transform.localScale.x > 1.1f);
		peppa.Walk(1f, 1f);
		Run("wait 0.1");
		// Stopping with the inverse direction flips the facing back to 180.
		peppa.WalkStop(WalkDirection.inverse);
		Assert.Equal(180f, peppa.transform.rotation.eulerAngles.y);
		Assert.False(peppa.WalkCheck() || peppa.animPlayer.GetBool("Walking") || peppa.animPlayer.GetBool("Walk"));

		peppa.Sit();
		Assert.True(peppa.animPlayer.GetBool("sitIdle"));
		bool ended = false;
		PlayerController.OnAnimationEvent handler = () => ended = true;
		PlayerController.OnAnimationEnded += handler;
		peppa.CallAnimEnded();
		// OnAnimationEnded is static, so the handler is removed at once so it cannot fire during
		// later tests.
		PlayerController.OnAnimationEnded -= handler;
		Assert.True(ended);
	}

	[Fact]
	public void TalkDelayedIsTrueWhileTheClipPlaysThenFalse()
	{
		// The guide talks through Peppa; another character is left alone.
		Run("scene gallery", "wait 0.1");
		PlayerController other = Find<PlayerController>("Character1");
		Assert.True(other.TalkDelayed("hp-40"));
		Assert.True(other.animPlayer.GetBool("Talking"));
		Run("wait 0.5");
		// Half a second in, the clip is still playing; after a further 0.6 s it has ended and
		// Talking is off.
		Assert.True(other.TalkDelayed("hp-40"));
		Run("wait 0.6");
		Assert.False(other.TalkDelayed("hp-40"));
		Assert.False(other.animPlayer.GetBool("Talking"));

		Assert.True(other.TalkDelayed_RandomPhrase(new[] { "hp-41" }, true));
		other.StopTalking();
		Assert.False(other.animPlayer.GetBool("Talking") || other.animPlayer.GetBool("IdleTalking"));
		Assert.DoesNotContain("hp-41", Heard(0.1f));
	}

	[Fact]
	public void HelpersFindInactiveObjectsAndScreenRectsAndLineArt()
	{
		Run("scene gallery", "wait 0.1");
		Assert.False(Helpers.Find("Locker").activeSelf);
		// OrderBy is needed because Assert.Equal compares the sequences in order.
		Assert.Equal(Enumerable.Range(0, 6).Select(i => "SceneElement_" + i), Helpers.FindAll("SceneElement_").Select(g => g.name).OrderBy(n => n));

		Run("scene paint", "wait 0.1");
		Rect rect = Find<RectTransform>("Background").GetScreenRect(Find<Canvas>("CameraCanvas"));
		// The rounded screen rect of the background is 800 by 500 at (240, 110).
		Assert.Equal(new[] { 240, 110, 800, 500 }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(Mathf.RoundToInt));

		ImageProperties lineArt = Find<ImageProperties>("Contour");
		Assert.Equal(new[] { 200, 125 }, new[] { lineArt.width, lineArt.height });
		// Pixels are stored row by row with width 200, so this index is row 30, column 100: opaque
		// black line art, while row 60 is transparent white.
		Assert.Equal(new Color32(0, 0, 0, 255), lineArt.colors[30 * 200 + 100]);
		Assert.Equal(new Color32(255, 255, 255, 0), lineArt.colors[60 * 200 + 100]);
	}
}
