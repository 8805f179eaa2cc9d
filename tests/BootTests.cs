using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void MenuCreatesGameManagerAndTvLayerAndSavesDefaultSettings()
	{
		Assert.False(PlayerPrefs.HasKey("sound"));
		Load("Menu");
		Assert.Equal(GameManager.GameState.MainMenu, GameManager.instance.state);
		Assert.Single(Object.FindObjectsOfType<MenuHandler>());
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
		Assert.Equal(GameManager.GameState.Playing, GameManager.instance.state);
		Assert.True(MenuHandler.instance);
		Assert.False(MenuHandler.instance.GetComponent<Animator>().GetBool("MainMenu"));
		Assert.True(TvEffectRuntime.instance);
		Assert.Empty(Errors);
	}
}
