using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void MenuPlaysTheBackgroundMusicLoopedAtAFifth()
	{
		AudioSource music = Find<AudioSource>("AudioController");
		Assert.Equal("GameBackground", music.clip.name);
		Assert.True(music.loop && music.isPlaying);
		Assert.Equal(0.2f, music.volume);
		Run("wait 3");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void AlbumTurnsItsButtonsOffAndOnAndSetsItsLayer()
	{
		string[] buttons = { "ButtonFreeCreate", "ButtonStoryMode", "ButtonFun", "ButtonGallery" };
		Run("call Album MenuAlbum.TurnForvard");
		Assert.All(buttons, b => Assert.False(Find<BoxCollider2D>(b).enabled));
		Assert.True(Find<Animator>("Album").GetBool("Trigger"));
		Run("call Album MenuAlbum.TurnBack");
		Assert.All(buttons, b => Assert.True(Find<BoxCollider2D>(b).enabled));

		Run("call Album MenuAlbum.SetHighestLayer 3");
		Assert.All(Find<Transform>("Album").GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(60, r.sortingOrder));
		Run("call Album MenuAlbum.SetLowestLayer");
		Assert.Equal(-20, Find<SpriteRenderer>("ButtonFun").sortingOrder);
	}
}
