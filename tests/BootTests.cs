/*
 * Checks two ways the game can start. Splash begins the music, hides the cursor, and switches to
 * Menu between 3.9 and 4.1 seconds. Afterwards a single GameManager is in MainMenu and the default
 * sound setting has been written to the prefs file. Loading Level1 directly leaves a GameManager
 * in Playing with its music silent, plus a MenuHandler and the TV layer.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void SplashPlaysTheMenuMusicHandsOnToTheMenuAndSavesDefaultSettings()
	{
		Assert.False(PlayerPrefs.HasKey("sound"));
		Load("Splash");
		AudioSource music = GameManager.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.False(Cursor.visible);
		Host.StepSeconds(3.9f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Host.StepSeconds(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Host.Step(2);
		Assert.True(music.isPlaying);
		// The GameManager carried over from Splash must not be joined by a second one from Menu.
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		Assert.Equal(GameManager.GameState.MainMenu, GameManager.instance.state);
		Assert.True(MenuAnimator.GetBool("MainMenu"));
		Assert.True(TvEffectRuntime.instance);
		Assert.Contains("sound\tf\t1", System.IO.File.ReadAllText(prefs));
		Assert.Empty(Errors);
	}

	[Fact]
	public void LevelWithoutGameManagerCreatesItAndTheDebugUI()
	{
		Load("Level1");
		Assert.NotNull(GameManager.instance);
		Assert.False(GameManager.instance.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(GameManager.GameState.Playing, GameManager.instance.state);
		Assert.True(MenuHandler.instance);
		Assert.False(MenuAnimator.GetBool("MainMenu"));
		Assert.True(TvEffectRuntime.instance);
		Assert.Empty(Errors);
	}
}
