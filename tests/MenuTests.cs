/*
 * Checks the menu scene that the base class loads: the looping background music, and the album
 * calls that switch the four menu buttons' colliders and set sorting orders.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void MenuPlaysTheBackgroundMusicLoopedAtAFifth()
	{
		Assert.Contains("  sound GameBackground looped volume 0.2" + Environment.NewLine, Logged("look"));
		Assert.Contains("  sound GameBackground looped volume 0.2" + Environment.NewLine, Logged("wait 3", "look"));
	}

	[Fact]
	public void AlbumTurnsItsButtonsOffAndOnAndSetsItsLayer()
	{
		string[] buttons = { "ButtonFreeCreate", "ButtonStoryMode", "ButtonFun", "ButtonGallery" };
		Run("call Album MenuAlbum.TurnForvard");
		Assert.All(buttons, b => Assert.False(Find<BoxCollider2D>(b).enabled));
		Assert.True(Find<Animator>("Album").GetBool("Trigger"));
		// The trigger is cleared by hand, so the next check proves that TurnBack sets it again.
		Find<Animator>("Album").SetBool("Trigger", false);
		Run("call Album MenuAlbum.TurnBack");
		Assert.All(buttons, b => Assert.True(Find<BoxCollider2D>(b).enabled));
		Assert.True(Find<Animator>("Album").GetBool("Trigger"));

		Run("call Album MenuAlbum.SetHighestLayer 3");
		Assert.All(Find<Transform>("Album").GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(60, r.sortingOrder));
		Run("call Album MenuAlbum.SetLowestLayer");
		Assert.Equal(-20, Find<SpriteRenderer>("ButtonFun").sortingOrder);
	}
}
