using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FlowTests : GameTest
{
	static GameObject Trigger(string name, Vector3 pos, GameObject parent = null) { return Scenes.Box(name, pos, new Vector2(64, 64), null, parent, true); }

	static GameObject Trigger(string name, Vector3 pos, Vector2 size, GameObject parent = null) { return Scenes.Box(name, pos, size, null, parent, true); }

	static void WalkTo(float x)
	{
		Host.SetAxis("Horizontal", 1);
		for (int i = 0; i < 600 && Noki && Noki.enabled && Noki.transform.position.x < x; i++) Host.Step();
		Host.SetAxis("Horizontal", 0);
	}

	static T Flier<T>(string name, Vector3 pos, GameObject parent, string layer = null) where T : Component
	{
		GameObject go = Scenes.Box(name, pos, new Vector2(32, 32), layer, parent, true);
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<Animator>();
		return go.AddComponent<T>();
	}

	static FlyingEnemy Enemy(string name, Vector3 pos, GameObject parent, float speed, float shots, FlyingEnemy.ShootDirections aim)
	{
		FlyingEnemy e = Flier<FlyingEnemy>(name, pos, parent, "FlyingEnemy");
		e.direction = new Vector2(-1, 0);
		e.speed = speed;
		e.ShootsPerSecond = shots;
		e.ShootDirection = aim;
		e.Weapon = FlyingEnemy.WeaponType.NormalShoot;
		e.ShootBeamPrefab = Roboto.robotoBeamPrefab;
		e.SpriteredeRendererToChange = e.GetComponent<SpriteRenderer>();
		e.HittedSprite = Scenes.BlankSprite();
		return e;
	}

	static void Shoot()
	{
		Host.SetMouseButton(1, true);
		Host.Step();
		Host.SetMouseButton(1, false);
	}

	static Laser BuildLaser(float y)
	{
		GameObject go = Scenes.Sprite("Laser", new Vector3(0, y));
		go.AddComponent<Animator>();
		Laser laser = go.AddComponent<Laser>();
		laser.particles = Scenes.Child("Particles", go).AddComponent<ParticleSystem>();
		laser.laserBody = Scenes.Sprite("Body", Vector3.zero, go).transform;
		laser.bodyEnd = Scenes.Sprite("End", Vector3.zero, go).transform;
		laser.collisionMask = Scenes.FloorMask;
		laser.playerMask = LayerMask.GetMask("Player", "Roboto");
		laser.warningDurationTime = 0.5f;
		laser.emitDurationTime = 0.5f;
		laser.emitIntervalTime = 1;
		return laser;
	}

	static Vector3 NokiPos { get { return Noki.transform.position; } set { Noki.transform.position = value; } }
	static Transform Cam { get { return Camera.main.transform; } }
	static bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
		return done();
	}

	static BossA BuildBoss(out GameObject intro, out BossAScriptedIntro scripted, out GameObject wreck)
	{
		GameObject root = new GameObject("BossRoot");
		GameObject go = Scenes.Sprite("BossA", new Vector3(1000, 300), root);
		go.AddComponent<Animator>();
		BossA boss = go.AddComponent<BossA>();
		boss.introContainer = intro = Scenes.Child("Intro", root);
		intro.AddComponent<Animator>();
		intro.SetActive(false);
		boss.nokiContainer = new GameObject("NokiContainer");
		Noki.transform.parent = boss.nokiContainer.transform;
		boss.bgmBoss = Scenes.BuildBGM("BossFight");
		boss.explosionPrefab = Host.Prefab(Scenes.Sprite("Explosion", Vector3.zero));
		boss.antiRobotoBlockPrefab = Host.Prefab(Scenes.Box("Block", Vector3.zero, new Vector2(64, 64), "AntiRoboto"));
		boss.antiRobotoBlockPrefab.AddComponent<AntiRobotoBlock>().glitches = new Sprite[0];
		boss.activateAfterDeath = wreck = Scenes.Sprite("Wreck", new Vector3(640, 300), root);
		wreck.AddComponent<PixelAnchor>();
		wreck.SetActive(false);
		boss.movementRange = 150;
		boss.verticalEasingPick = new[] { AnimationCurve.Linear(0, 0, 1, 1) };
		boss.verticalEasing = boss.verticalEasingPick[0];
		scripted = Scenes.Sprite("ScriptedBoss", new Vector3(1500, 300), intro).AddComponent<BossAScriptedIntro>();
		scripted.realBoss = boss;
		scripted.speed = 60;
		scripted.broken = true;
		scripted.scriptedNoki = Scenes.Child("ScriptedNoki", intro).AddComponent<Animator>();
		scripted.scriptedRoboto = Scenes.Child("ScriptedRoboto", intro).AddComponent<Animator>();
		return boss;
	}

	[Fact]
	public void NSkipsTheLevelAndALevelNotOnTheMapLoadsStraightAway()
	{
		Load("LevelBossA");
		Press(KeyCode.N);
		Host.StepSeconds(0.6f);
		Assert.Equal("CutsceneBossB", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("insaneAvailable"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ZoneMapMovesNokiAndTheCameraToTheNextNodeThenAnyKeyPlaysIt()
	{
		Load("Level1");
		ZoneOverview.levelJustPlayed = "Level1";
		ZoneOverview.levelAboutToBePlayed = "Level2";
		Load("ZoneMap");
		ZoneOverview map = Object.FindObjectOfType<ZoneOverview>();
		Assert.Equal("Level1 Node", Assert.Single(Object.FindObjectsOfType<LevelNode>()).name);
		Assert.Equal(Scenes.MapNode(0), map.nokiMapPosition.position);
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
		GameObject eye = Scenes.Box("CameraBox", new Vector3(0, 0, 10), new Vector2(32, 32), null, Cam.gameObject, true);
		eye.tag = "Camera";
		eye.AddComponent<Rigidbody2D>().isKinematic = true;
		Trigger("Change", Cam.position + new Vector3(60, 0, 10)).AddComponent<ChangeSceneTrigger>().sceneName = "Level2";
		Host.SetAxis("Horizontal", 1);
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

		Host.Log.Clear();
		Host.RegisterScene("Splash", () => {
			new GameObject("PressToStart").AddComponent<PressToStartButton>();
			new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
		});
		Load("Splash");
		Assert.False(Cursor.visible);
		Assert.Contains("'mainmenu'", Errors.Single());
		Host.StepSeconds(3.9f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Host.StepSeconds(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1, Count("MusicPlayer"));
	}
}
