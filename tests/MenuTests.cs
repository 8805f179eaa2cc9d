using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static string Scene { get { return Application.loadedLevelName; } }
	static GameManager GM { get { return GameManager.instance; } }
	static MenuHandler Menu { get { return MenuHandler.instance; } }

	static void Click(string method, object arg = null)
	{
		Menu.gameObject.SendMessage(method, arg);
		Host.Step();
	}

	static void Slider(bool music, float value)
	{
		(music ? Menu.musicSlider : Menu.soundSlider).value = value;
		Click(music ? "SetMusic" : "SetSound");
	}

	// A new run of the program, on the same PlayerPrefs file.
	void NewRun()
	{
		Assert.Empty(Errors);
		Host.Reset();
		Host.PrefsPath = prefs;
		Scenes.Register();
		Load("Menu");
	}

	static void Journey()
	{
		if (Scene != "Menu")
			Load("Menu");
		Click("StartJourney");
		Host.StepSeconds(1);
		Object.FindObjectOfType<CinematicWorld>().AnimationEnded();
		Press(KeyCode.Space);
	}

	// Pause, then the in-game menu's exit to the main menu, confirmed.
	static void ExitToMenu()
	{
		Press(KeyCode.Escape);
		Click("GoToMainMenuFromIngame");
		Click("SetConfirmation", true);
		Host.Step();
	}

	// N skips the level; on the zone map, any key once the next node is shown.
	static void Skip()
	{
		Press(KeyCode.N);
		Host.StepSeconds(1);
		if (Scene == "ZoneMap") {
			Host.StepSeconds(4);
			Press(KeyCode.Space);
			Host.StepSeconds(1);
		}
	}

	static void BeatBoss()
	{
		Journey();
		Skip(); Skip(); Skip();
		Assert.Equal("LevelBossA", Scene);
		Skip();
		Assert.Equal("CutsceneBossB", Scene);
	}

	[Fact]
	public void StartJourneyPlaysTheCinematicThenAnyKeyStartsLevel1()
	{
		Load("Menu");
		Click("StartJourney");
		Host.StepSeconds(1);
		Assert.Equal("FirstWorldCinematic", Scene);
		Assert.Equal(GameManager.GameState.Cinematic, GM.state);
		Press(KeyCode.Space);
		Assert.Equal("FirstWorldCinematic", Scene);
		Object.FindObjectOfType<CinematicWorld>().AnimationEnded();
		Press(KeyCode.Space);
		Assert.Equal("Level1", Scene);
		Assert.Equal(GameManager.GameState.Playing, GM.state);
		Assert.True(NokiController.Instance);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ContinueJourneyGoesThroughTheZoneMapToTheLevelAfterTheSavedOne()
	{
		Load("Menu");
		Assert.False(Menu.continueButton.interactable);
		Journey();
		Skip();
		Assert.Equal("Level2", Scene);
		NewRun();
		Assert.True(Menu.continueButton.interactable);
		Click("ContinueJourney");
		Host.StepSeconds(1.6f);
		Assert.Equal("ZoneMap", Scene);
		Assert.Equal(new[] { "Level1 Node" }, Object.FindObjectsOfType<LevelNode>().Select(n => n.name));
		Host.StepSeconds(4);
		Assert.Equal(2, Object.FindObjectsOfType<LevelNode>().Length);
		Press(KeyCode.Space);
		Host.StepSeconds(1);
		Assert.Equal("Level2", Scene);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ContinueAfterTheBossGoesStraightToTheLevelNotOnTheMap()
	{
		BeatBoss();
		NewRun();
		Click("ContinueJourney");
		Host.StepSeconds(1.5f);
		Assert.Equal("CutsceneBossB", Scene);
		Assert.Empty(Errors);
	}

	[Fact]
	public void InsaneJourneyOpensOnceTheBossIsBeatenAndHasNoCheckpoints()
	{
		Load("Menu");
		Assert.False(Menu.insaneButton.interactable);
		BeatBoss();
		NewRun();
		Assert.True(Menu.insaneButton.interactable);
		Click("InsaneJourney");
		Host.StepSeconds(1.1f);
		Assert.Equal("Level1", Scene);
		Assert.Empty(Object.FindObjectsOfType<Checkpoint>());
		Skip();
		Assert.Equal("Level2", Scene);
		NokiController.Instance.transform.position = Object.FindObjectOfType<KillingZone>().transform.position;
		Host.StepSeconds(1.5f);
		Assert.Equal("Level1", Scene);
		Assert.Empty(Object.FindObjectsOfType<Checkpoint>());
		ExitToMenu();
		Journey();
		Assert.NotEmpty(Object.FindObjectsOfType<Checkpoint>());
		Assert.Empty(Errors);
	}

	[Fact]
	public void InGameOptionsSetVolumesAndControlTypeAndGoBackToTheIngameMenu()
	{
		Journey();
		Press(KeyCode.Escape);
		Click("GoToOptionsFromIngame");
		Click("InputChange", 2);
		Assert.Equal(GameManager.ControllerType.OneController, GM.ControlType);
		Assert.Equal(2, PlayerPrefs.GetInt("controlType"));
		Slider(true, 0.5f);
		Slider(false, 0.25f);
		Assert.Equal(0.2f, BGM.instance.tracks[0].variants[0].volume, 3);
		Assert.Equal(0.25f, Game.instance.sfx.PlaySound("NokiJump").volume);
		Assert.Equal(0.5f, GM.MusicOn);
		Assert.Equal(0.25f, GM.SoundOn);
		Click("BackFromOptions");
		Assert.False(MenuAnimator.GetBool("OptionsMenu"));
		Assert.True(MenuAnimator.GetBool("IngameMenu"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("music"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ExitAsksFirstNoReturnsToTheCallerAndTheMainMenuEndsTheRun()
	{
		Load("Menu");
		Press(KeyCode.Escape);
		Assert.True(MenuAnimator.GetBool("Confirmation"));
		Assert.Equal("Exit to Desktop?", Menu.ConfirmationText.text);
		Click("SetConfirmation", false);
		Assert.True(MenuAnimator.GetBool("MainMenu"));

		Journey();
		Checkpoint cp = Object.FindObjectOfType<Checkpoint>();
		NokiController.Instance.transform.position = cp.transform.position;
		Host.Step(2);
		Assert.Same(cp, CheckPointsManager.instance.LastCheckpoint);
		Press(KeyCode.Escape);
		Click("GoToMainMenuFromIngame");
		Assert.Equal("Exit to Main Menu?", Menu.ConfirmationText.text);
		Click("SetConfirmation", false);
		Assert.False(MenuAnimator.GetBool("Confirmation"));
		Assert.True(MenuAnimator.GetBool("IngameMenu"));
		Click("GoToMainMenuFromIngame");
		Click("SetConfirmation", true);
		Assert.Equal("Menu", Scene);
		Assert.Equal(GameManager.GameState.MainMenu, GM.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.Single(Object.FindObjectsOfType<MenuHandler>());
		Host.Step();
		Journey();
		Assert.Equal(Scenes.NokiX, NokiController.Instance.transform.position.x, 1);

		Press(KeyCode.Escape);
		Click("ExitToDesktopFromIngame");
		Assert.False(Host.Quitted);
		Click("SetConfirmation", true);
		Assert.True(Host.Quitted);
		Assert.Empty(Errors);
	}

	[Fact]
	public void EscapePausesTheLevelUnderADimmedMenuAndResumes()
	{
		Load("Splash");
		Host.StepSeconds(4.1f);
		Journey();
		DepthOfFieldScatter dof = Camera.main.GetComponent<DepthOfFieldScatter>();
		Press(KeyCode.Escape);
		Host.Step(30);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameManager.GameState.IngameMenu, GM.state);
		Assert.True(NokiController.Instance.lockControls);
		Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
		Assert.True(MenuAnimator.GetBool("IngameMenu"));
		Assert.Equal(0.5f, Menu.DarkPanel.color.a, 1);
		Assert.True(dof.enabled && dof.aperture >= 5);

		Press(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(NokiController.Instance.lockControls);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Host.StepSeconds(2);
		Assert.False(Menu.gameObject.activeSelf);
		Assert.True(Menu.DarkPanel.color.a <= 0 && !dof.enabled);

		Press(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Menu.gameObject.activeSelf);
		Click("BackFromIngame");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameManager.GameState.Playing, GM.state);

		// paused again before the menu hid itself, then left for the main menu: that menu stays
		Host.Step(30);
		Press(KeyCode.Escape);
		Click("GoToMainMenuFromIngame");
		Click("SetConfirmation", true);
		Host.StepSeconds(2.5f);
		Assert.True(Menu.gameObject.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void EscapeLeavesOptionsAndIsIgnoredInTheCinematic()
	{
		Load("Menu");
		Click("GoToOptionsFromMain");
		Press(KeyCode.Escape);
		Assert.True(MenuAnimator.GetBool("MainMenu"));
		Assert.False(MenuAnimator.GetBool("OptionsMenu") || MenuAnimator.GetBool("Confirmation"));
		Click("StartJourney");
		Host.StepSeconds(1);
		Press(KeyCode.Escape);
		Assert.False(MenuAnimator.GetBool("Confirmation") || MenuAnimator.GetBool("IngameMenu"));
		Assert.Equal(1f, Time.timeScale);
		Journey();
		Press(KeyCode.Escape);
		Click("GoToOptionsFromIngame");
		Press(KeyCode.Escape);
		Assert.True(MenuAnimator.GetBool("IngameMenu"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SettingsPersistAcrossRuns()
	{
		Load("Menu");
		Click("GoToOptionsFromMain");
		Click("InputChange", 1);
		Slider(true, 0.5f);
		Slider(false, 0.25f);
		Click("BackFromOptions");
		Assert.True(MenuAnimator.GetBool("MainMenu"));
		NewRun();
		Assert.Equal(0.5f, GM.MusicOn);
		Assert.Equal(0.25f, GM.SoundOn);
		Assert.Equal(GameManager.ControllerType.TwoControllers, GM.ControlType);
		Assert.Equal(0.5f, Menu.musicSlider.value);
		Assert.Equal(0.25f, Menu.soundSlider.value);
		Assert.True(Menu.GetComponentsInChildren<Toggle>()[1].isOn);
		Assert.Equal(0.25f, Game.instance.sfx.soundLevel);
		Assert.Empty(Errors);
	}

	[Fact]
	public void MenuBarFitsBetweenTheCornersAndSocialLinksOpen()
	{
		Load("Menu");
		CanvasFixer bar = Menu.GetComponentInChildren<CanvasFixer>();
		Assert.Equal(new Vector2(100, 700), bar.partecitaIzquierda.rectTransform.anchoredPosition);
		Assert.Equal(new Vector2(-100, 701), bar.partecitaDerecha.rectTransform.anchoredPosition);
		Assert.Equal(490, bar.partecitaIzquierda.rectTransform.sizeDelta.x);
		Assert.Equal(490, bar.partecitaDerecha.rectTransform.sizeDelta.x);
		Click("LaunchFacebook");
		new GameObject("Links").AddComponent<ComoHacerPlata>().LaunchHome();
		Assert.Equal(new[] { "https://www.facebook.com/ExampleGamePage", "http://game.example/" }, Host.OpenedUrls);
		Assert.Empty(Errors);
	}
}
