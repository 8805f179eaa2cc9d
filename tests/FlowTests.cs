/*
 * Drives scene changes through input and triggers. N skips a level, the zone map walks to the next
 * node and waits for a key, and Escape skips a cinematic. Trigger boxes lock Noki and change the
 * scene. Two scenes are expected to log errors naming 'outro' and 'mainmenu'. Until allows 60
 * steps per second, so Until(…, 2) waits at most 120 frames.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FlowTests : GameTest
{
	/// <summary>
	/// A 64 by 64 box, so a trigger placed at a point covers 32 units on each side of it.
	/// </summary>
	static GameObject Trigger(string name, Vector3 pos, GameObject parent = null) { return Scenes.Box(name, pos, new Vector2(64, 64), null, parent, true); }


	[Fact]
	public void NSkipsTheLevelAndALevelNotOnTheMapLoadsStraightAway()
	{
		Load("LevelBossA");
		Press(KeyCode.N);
		// 0.6 s is just over TransitionFadeUpwards' default 0.5 s duration.
		Host.StepSeconds(0.6f);
		Assert.Equal("CutsceneBossB", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("insaneAvailable"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ZoneMapMovesNokiAndTheCameraToTheNextNodeThenAnyKeyPlaysIt()
	{
		Load("Level1");
		// These statics are set before ZoneMap loads, so the map opens on Level1's node with
		// Level2 still hidden. Only one node exists until about one second has passed.
		ZoneOverview.levelJustPlayed = "Level1";
		ZoneOverview.levelAboutToBePlayed = "Level2";
		Load("ZoneMap");
		ZoneOverview map = Object.FindObjectOfType<ZoneOverview>();
		Assert.Equal("Level1 Node", Assert.Single(Object.FindObjectsOfType<LevelNode>()).name);
		Assert.Equal(Scenes.MapNode(0), map.nokiMapPosition.position);
		// The camera starts at x 640 and follows Noki to the next node's x, keeping its y and its
		// z of -10.
		Assert.Equal(new Vector3(640, Scenes.CameraY, -10), Camera.main.transform.position);
		Assert.False(map.textPressAnyKey.enabled);
		Host.StepSeconds(1.05f);
		Assert.Equal(2, Object.FindObjectsOfType<LevelNode>().Length);
		Press(KeyCode.Space);
		Host.StepSeconds(3f);
		Assert.Equal(Scenes.MapNode(1), map.nokiMapPosition.position);
		Assert.Equal(new Vector3(Scenes.MapNode(1).x, Scenes.CameraY, -10), Camera.main.transform.position);
		Assert.Equal("ZoneMap", Application.loadedLevelName);
		Assert.True(map.textPressAnyKey.enabled);
		Press(KeyCode.Space);
		Host.StepSeconds(0.6f);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(GameManager.GameState.Playing, GameManager.instance.state);

		// a level not on the map comes first: the nodes still stand for the levels shown, in order
		Scenes.zone.levels = new[] { new Zone.Level { sceneName = "Intro" } }.Concat(Scenes.zone.levels).ToArray();
		Load("ZoneMap");
		Assert.Equal(Scenes.MapNode(0), Object.FindObjectOfType<ZoneOverview>().nokiMapPosition.position);

		// In insane mode the map goes on to Level2 by itself within 0.6 s, without any key press.
		GameManager.instance.runningInsaneGameMode = true;
		Load("ZoneMap");
		Host.StepSeconds(0.6f);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CinematicsAndSceneTriggersLoadTheirScenes()
	{
		Load("Menu");
		Load("FirstWorldCinematic");
		new GameObject("CinematicIntro").AddComponent<CinematicIntro>();
		Press(KeyCode.Escape);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(GameManager.GameState.Playing, GameManager.instance.state);

		Trigger("Lock", NokiPos).AddComponent<LockPlayerTrigger>();
		// The box is a child of the camera, tagged Camera, with a kinematic body, so it scrolls
		// along with the view. The Change trigger, 60 units ahead at the same z, is what the box
		// reaches.
		GameObject eye = Scenes.Box("CameraBox", new Vector3(0, 0, 10), new Vector2(32, 32), null, Cam.gameObject, true);
		eye.tag = "Camera";
		eye.AddComponent<Rigidbody2D>().isKinematic = true;
		Trigger("Change", Cam.position + new Vector3(60, 0, 10)).AddComponent<ChangeSceneTrigger>().sceneName = "Level2";
		Host.SetAxis("Horizontal", 1);
		// Right is held, but the Lock trigger at Noki's feet must keep its horizontal speed at 0.
		Host.Step(5);
		Assert.True(Noki.lockControls);
		Assert.Equal(0, Noki.GetComponent<Rigidbody2D>().velocity.x);
		Assert.True(Until(() => Application.loadedLevelName == "Level2", 2));
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.Empty(Errors);

		Load("CutsceneBossB");
		Host.StepSeconds(15.1f);
		Assert.Equal("CutsceneBossB", Application.loadedLevelName);
		Assert.Contains("'outro'", Errors[0]);

		Load("Menu");
		// Clearing the log makes Single see only the MusicPlayer's error.
		Host.Log.Clear();
		new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
		Host.Step();
		Assert.Contains("'mainmenu'", Errors.Single());
		Load("Level1");
		// Exactly one MusicPlayer exists after the next scene loads.
		Assert.Equal(1, Count("MusicPlayer"));
	}
}
