using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class Level1Tests : GameTest
{
	static GameObject Trigger(string name, Vector3 pos, GameObject parent = null) { return Scenes.Box(name, pos, new Vector2(64, 64), null, parent, true); }

	static RobotoHUD Hud { get { return RobotoHUD.instance; } }
	static float X { get { return Noki.transform.position.x; } }
	static float Y { get { return Noki.transform.position.y; } }
	static GameObject Wall(float x, float w, float h) { return Scenes.Box("Wall", new Vector3(x, h / 2), new Vector2(w, h), "Floor"); }
	static GameObject Trigger(string tag, Vector3 pos, Vector2 size, GameObject parent = null)
	{
		GameObject go = Scenes.Box(tag, pos, size, null, parent, true);
		go.tag = tag;
		go.AddComponent<Animator>();
		return go;
	}
	static void Axis(string axis, float value, int frames)
	{
		Host.SetAxis(axis, value);
		Host.Step(frames);
		Host.SetAxis(axis, 0);
	}
	static void Mouse(int button, int frames = 1)
	{
		Host.SetMouseButton(button, true);
		Host.Step(frames);
		Host.SetMouseButton(button, false);
		Host.Step();
	}
	static void SwitchMode()
	{
		Host.SetButton("RobotoSwitchMode", true);
		Host.Step();
		Host.SetButton("RobotoSwitchMode", false);
		Host.Step();
	}
	// Roboto's target moved by the mouse to a point, and reached.
	static void MoveRobotoTo(Vector3 target)
	{
		Vector3 d = target - Roboto.mousePosition;
		Host.SetAxis("Mouse X", d.x);
		Host.SetAxis("Mouse Y", d.y);
		Host.Step();
		Host.SetAxis("Mouse X", 0);
		Host.SetAxis("Mouse Y", 0);
		Host.StepSeconds(1);
	}

	static FlyingEnemy Enemy(Vector3 pos)
	{
		GameObject go = Scenes.Box("Enemy", pos, new Vector2(32, 32), "FlyingEnemy");
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<Animator>();
		FlyingEnemy fe = go.AddComponent<FlyingEnemy>();
		fe.SpriteredeRendererToChange = go.GetComponent<SpriteRenderer>();
		fe.ShootsPerSecond = 0.1f;
		Host.Step();
		fe.launch();
		return fe;
	}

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
	public void NokiRunsTurnsAndDucksForEachControlType()
	{
		Load("Level1");
		Axis("Horizontal", 1, 30);
		Assert.InRange(X - Scenes.NokiX, 90, 100);
		Assert.Equal(1, Noki.transform.localScale.x);
		Axis("Horizontal", -1, 2);
		Assert.Equal(-1, Noki.transform.localScale.x);
		Host.SetKey(KeyCode.S, true);
		float x = X;
		Axis("Horizontal", -1, 30);
		Assert.InRange(x - X, 55, 62);
		Host.SetKey(KeyCode.S, false);
		foreach (GameManager.ControllerType type in new[] { GameManager.ControllerType.TwoControllers, GameManager.ControllerType.OneController })
		{
			GameManager.instance.ControlType = type;
			Host.Step(2);
			x = X;
			Axis("Horizontal", 1, 30);
			Assert.Equal(x, X);
			Axis("Horizontal2", 1, 30);
			Assert.InRange(X - x, 90, 100);
		}
		Assert.Empty(Errors);
	}

	[Fact]
	public void NokiJumpsHopsShortWhenReleasedEarlyAndLands()
	{
		Load("Level1");
		float full = 0, hop = 0;
		Host.SetKey(KeyCode.Space, true);
		Host.Step();
		Assert.Equal(1, Played("NokiJump"));
		while (Y > 32 || full == 0) { Host.Step(); full = Mathf.Max(full, Y); }
		Host.SetKey(KeyCode.Space, false);
		Assert.Equal(1, Played("NokiStepLand"));
		Host.StepSeconds(0.5f);
		Host.SetKey(KeyCode.Space, true);
		Host.Step(3);
		Host.SetKey(KeyCode.Space, false);
		for (int i = 0; i < 60; i++) { Host.Step(); hop = Mathf.Max(hop, Y); }
		Assert.InRange(full - 32, 90, 100);
		Assert.InRange(hop - 32, 60, 80);
		Assert.Empty(Errors);
	}

	[Fact]
	public void NokiJumpsJustAfterLeavingALedgeNotLater()
	{
		Load("Level1");
		Wall(100, 64, 200);
		foreach (int late in new[] { 3, 12 })
		{
			Noki.transform.position = new Vector3(100, 232);
			Host.Step(5);
			Host.SetAxis("Horizontal", 1);
			while (X < 148) Host.Step();
			Host.Step(late);
			Host.SetAxis("Horizontal", 0);
			Press(KeyCode.Space);
			Assert.Equal(late == 3, Noki.GetComponent<Rigidbody2D>().velocity.y > 0);
		}
	}

	[Fact]
	public void NokiDashesOnDoubleTapForTheDashDistanceOrToAWall()
	{
		Load("Level1");
		Press(KeyCode.D);
		Press(KeyCode.D);
		Assert.Equal(1, Played("NokiDash"));
		Assert.True(Noki.GetComponent<Animator>().GetBool("Dash"));
		Noki.DashStart();
		Host.Step(10);
		Assert.False(Noki.dashing);
		Assert.InRange(X - Scenes.NokiX, 100, 120);
		Host.StepSeconds(2);
		float x = X;
		Wall(x + 60, 32, 200);
		Press(KeyCode.D);
		Press(KeyCode.D);
		Noki.DashStart();
		Host.Step(10);
		Assert.False(Noki.dashing);
		Assert.Equal(x + 60 - 32, X, 1);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ControllerDoubleTapNeedsTwoQuickTapsTheSameWay()
	{
		Load("Level1");
		GameManager.instance.ControlType = GameManager.ControllerType.TwoControllers;
		Host.Step();
		List<int> dashes = new List<int>();
		foreach (var taps in new[] { new[] { 1, 1, 20 }, new[] { 1, -1, 2 }, new[] { -1, -1, 2 } })
		{
			Host.StepSeconds(2.5f);
			Axis("Horizontal2", taps[0], 2);
			Host.Step(taps[2]);
			Axis("Horizontal2", taps[1], 2);
			dashes.Add(Played("NokiDash"));
		}
		Assert.Equal(new[] { 0, 0, 1 }, dashes);
	}

	[Fact]
	public void NokiClimbsALedgeInFrontWhileJumpIsHeld()
	{
		Load("Level1");
		Wall(166, 100, 64);
		Trigger("ClimbSensor", new Vector3(132, 96), new Vector2(48, 80));
		Trigger("ClimbSensor", new Vector3(70, 96), new Vector2(48, 80));
		Host.Step(5);
		Assert.Equal(32, Y);
		Host.SetKey(KeyCode.Space, true);
		Host.Step();
		Assert.Equal(new Vector3(132, 96), Noki.transform.position);
		Assert.True(Noki.GetComponent<Animator>().GetBool("climbing"));
		Noki.OnClimbingReachedFloor();
		Noki.OnFinishedClimbing();
		Host.SetKey(KeyCode.Space, false);
		Host.Step(10);
		Assert.Equal(96, Y);
		Assert.True(Noki.grounded);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CardOpensTheSwitchThatShutsItsAntiRobotoBlocks()
	{
		Load("Level1");
		GameObject card = Trigger("Tarjeta", new Vector3(140, 16), new Vector2(32, 32));
		card.AddComponent<Tarjeta>();
		GameObject computer = Trigger("SwitchComputer", new Vector3(300, 32), new Vector2(200, 64));
		Switch sw = computer.AddComponent<Switch>();
		Trigger("ActualSwitch", new Vector3(-40, 0), new Vector2(8, 64), computer);
		GameObject block = Scenes.Box("AntiRoboto", new Vector3(500, 200), new Vector2(32, 32), "AntiRoboto", null, true);
		AntiRobotoBlock arb = block.AddComponent<AntiRobotoBlock>();
		arb.glitches = new[] { Scenes.BlankSprite(), Scenes.BlankSprite() };
		sw.blocksAttached = new List<AntiRobotoBlock> { arb };
		Axis("Horizontal", 1, 6);
		Press(KeyCode.E);
		Assert.False(card);
		Assert.True(Noki.HasCard && Noki.lockControls);
		Assert.Equal(1, Played("NokiGetsCard"));
		Noki.CardPickedUp();
		Axis("Horizontal", 1, 20);
		Press(KeyCode.E);
		Assert.True(Noki.walkingTowardsSwitch && !Noki.HasCard);
		Host.StepSeconds(1);
		Assert.True(Noki.invisible);
		Assert.InRange(X, 260, 290);
		Assert.False(sw.active);
		Assert.True(computer.GetComponent<Animator>().GetBool("ShutdownMachine"));
		sw.ShutdownAnimationEnded();
		Host.StepSeconds(0.5f);
		Assert.True(block);
		Host.StepSeconds(0.6f);
		Assert.False(block);
		float x = X;
		Axis("Horizontal", 1, 30);
		Assert.InRange(X - x, 90, 100);
		Assert.Empty(Errors);
	}

	[Fact]
	public void RobotoFollowsTheMouseOrTheStickAndBobs()
	{
		Load("Level1");
		Host.StepSeconds(1);
		float x = Roboto.transform.position.x;
		Axis("Mouse X", 5, 30);
		Host.StepSeconds(1);
		Assert.Equal(x + 150, Roboto.transform.position.x, 1);
		GameManager.instance.ControlType = GameManager.ControllerType.TwoControllers;
		Axis("RobotoXaxis_2_Controller", -1, 30);
		Host.StepSeconds(1);
		Assert.Equal(x - 100, Roboto.transform.position.x, 1);
		List<float> ys = new List<float>();
		for (int i = 0; i < 60; i++) { Host.Step(); ys.Add(Roboto.transform.position.y); }
		Assert.InRange(ys.Max() - ys.Min(), 1, 10);
		Assert.Empty(Errors);
	}

	[Fact]
	public void RobotoPutsAPlatformOncePerPressAwayFromNoki()
	{
		Load("Level1");
		EnergyManager.playerEnergy = 300;
		Mouse(0, 5);
		Assert.Equal(1, Count("Platform(Clone)"));
		Assert.Equal(200, EnergyManager.playerEnergy);
		Assert.Equal(1, Played("RobotoPutsPlatform"));
		MoveRobotoTo(new Vector3(Scenes.NokiX, 90));
		Mouse(0);
		Assert.Equal(1, Count("Platform(Clone)"));
		MoveRobotoTo(new Vector3(400, 200));
		Mouse(0);
		Assert.Equal(2, Count("Platform(Clone)"));
		Assert.InRange(Object.FindObjectsOfType<Transform>().Last(t => t.name == "Platform(Clone)").position.y, 148, 158);
		Assert.Empty(Errors);
	}

	[Fact]
	public void RobotoSwitchesModeShownOnTheHUD()
	{
		Load("Level1");
		Assert.True(Hud.shieldEnabledSprite.enabled && !Hud.shootEnabledSprite.enabled);
		SwitchMode();
		Assert.Equal(RobotoActions.Mode.AGGRESIVE, Roboto.mode);
		Assert.True(!Hud.shieldEnabledSprite.enabled && Hud.shootEnabledSprite.enabled && Hud.shieldDisabledSprite.enabled);
		Assert.Equal(1, Played("RobotoToggle"));
		SwitchMode();
		Assert.Equal(RobotoActions.Mode.PASSIVE, Roboto.mode);
		Assert.True(Hud.shieldEnabledSprite.enabled && Hud.shootDisabledSprite.enabled);
		Assert.Empty(Errors);
	}

	[Fact]
	public void EnergyPickedUpSpawnedAsTheCameraMovesAndShownOnTheHUD()
	{
		Load("Level1");
		Host.SetAxis("Horizontal", 1);
		while (EnergyManager.playerEnergy == 0) Host.Step();
		Host.SetAxis("Horizontal", 0);
		Assert.Equal(100, EnergyManager.playerEnergy);
		Assert.Equal(1, Played("NokiPowerUp"));
		Assert.Empty(Object.FindObjectsOfType<Energy>());
		List<bool> bar = new List<bool>();
		for (int i = 0; i < 20; i++) { Host.Step(); bar.Add(Hud.energyBar[0].enabled); }
		Assert.Contains(true, bar);
		Assert.Contains(false, bar);
		Host.StepSeconds(0.3f);
		Assert.True(Hud.energyBar[0].enabled && !Hud.energyBar[1].enabled);
		GameObject pickup = Scenes.Box("Pickup", Vector3.zero, new Vector2(32, 32), null, null, true);
		pickup.AddComponent<Animator>();
		pickup.AddComponent<Energy>();
		GameObject go = Scenes.Box("EnergySpawnArea", new Vector3(Scenes.CameraX + 600, 200), new Vector2(64, 200), null, null, true);
		EnergySpawnArea area = go.AddComponent<EnergySpawnArea>();
		area.minDistanceInterval = area.maxDistanceInterval = 20;
		area.prefabList = new[] { Host.Prefab(pickup) };
		Host.Step();
		Assert.Empty(Object.FindObjectsOfType<Energy>());
		Host.StepSeconds(1);
		Energy[] spawned = Object.FindObjectsOfType<Energy>();
		Assert.Single(spawned);
		Assert.InRange(spawned[0].transform.position.x, go.transform.position.x - 64, go.transform.position.x + 32);
		Assert.InRange(spawned[0].transform.position.y, 100, 300);
		Assert.Equal(LevelConfig.Instance.transform, spawned[0].transform.parent);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CheckpointBringsNokiRobotoCameraAndScrollBackWithItsEnergy()
	{
		Load("Level1");
		Camera.main.GetComponent<AutoScroll>().HandleOnCameraChange(Vector3.right, 60, 0);
		WalkTo(Scenes.CheckpointX);
		Checkpoint cp = Object.FindObjectOfType<Checkpoint>();
		Assert.Same(cp, CheckPointsManager.instance.LastCheckpoint);
		Assert.Equal(cp.transform.position, CheckPointsManager.instance.pos);
		Vector3 cam = cp.cameraLastPos;
		Assert.Equal(60, cp.AutoscrollCheckpoint.newSpeed);
		Assert.True(cam.x > Scenes.CameraX);
		Trigger("KillingZone", Noki.transform.position, new Vector2(64, 64)).AddComponent<KillingZone>().objectsTagKilledByZone = new[] { "Player" };
		NokiController dead = Noki;
		Host.Step();
		for (int i = 0; i < 100 && !Noki; i++) Host.Step();
		Host.Step();
		Assert.True(dead == null);
		Assert.Equal(0, EnergyManager.playerEnergy);
		Assert.Equal(cp.transform.position.x, Noki.transform.position.x, 1);
		Assert.InRange(Camera.main.transform.position.x, cam.x, cam.x + 2);
		Host.StepSeconds(0.15f);
		Assert.False(Roboto.gameObject.activeSelf);
		Host.StepSeconds(0.1f);
		Assert.True(Roboto.gameObject.activeSelf);
		Assert.Equal(cp.transform.position.x - 100, Roboto.transform.position.x, 5);
		Host.StepSeconds(0.5f);
		Assert.Equal(cp.energyToGiveToPlayer, EnergyManager.playerEnergy);
		Assert.Equal(60, Camera.main.GetComponent<AutoScroll>().scrollSpeed);
		Assert.True(Camera.main.transform.position.x > cam.x + 40);
		Assert.Empty(Errors);
	}

	[Fact]
	public void GroundedNokiInEndLevelWinsAndTheZoneMapLoadsBeforeNokiDies()
	{
		Load("Level1");
		Noki.transform.position = new Vector3(Scenes.EndLevelX - 100, 32);
		WalkTo(Scenes.EndLevelX - 40);
		Host.Step();
		EndLevel end = Object.FindObjectOfType<EndLevel>();
		Assert.False(Noki.enabled);
		Assert.True(InState(Noki.GetComponent<Animator>(), "EndLevel"));
		Host.StepSeconds(0.45f);
		Assert.False(end.GetComponent<SpriteRenderer>().enabled);
		Assert.True(Played("Victory") > 0);
		Host.StepSeconds(1.6f);
		Assert.Equal(GameManager.GameState.LevelSelection, GameManager.instance.state);
		Assert.Equal("Level1", ZoneOverview.levelJustPlayed);
		Assert.Equal("Level2", ZoneOverview.levelAboutToBePlayed);
		Assert.Equal("Level1", PlayerPrefs.GetString("lastLevelName"));
		Host.StepSeconds(0.9f);
		Assert.Equal("ZoneMap", Application.loadedLevelName);
		Host.StepSeconds(2f);
		Assert.Equal("ZoneMap", Application.loadedLevelName);
		Assert.Empty(Errors);
	}

	[Fact]
	public void EndLevelWaitsForNokiToLandAndTheNextLevelStartsPastTheOldCheckpoint()
	{
		Load("Level1");
		WalkTo(Scenes.CheckpointX);
		Assert.NotEqual(Vector3.zero, CheckPointsManager.instance.pos);
		Noki.transform.position = new Vector3(Scenes.EndLevelX, 400);
		for (int i = 0; i < 120 && Noki.transform.position.y > 80; i++) Host.Step();
		Assert.True(Noki.enabled);
		Host.StepSeconds(0.2f);
		Assert.False(Noki.enabled);
		Host.StepSeconds(2.6f);
		Assert.Equal("ZoneMap", Application.loadedLevelName);
		Load("Level2");
		Assert.Equal(Scenes.NokiX, Noki.transform.position.x, 1);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TutorialSignsShowTheControlTypeAndGlitch()
	{
		Load("Level1");
		GameObject tutorial = new GameObject("Tutorial");
		Trigger("TutorialTrigger", NokiPos, tutorial).AddComponent<StaticTutorialTrigger>().triggeredBy = new[] { Noki.transform };
		Sprite pads = Scenes.BlankSprite();
		Animator[] anims = new Animator[2];
		for (int i = 0; i < 2; i++) {
			GameObject sign = Scenes.Sprite("Sign", new Vector3(200, 200), i == 0 ? tutorial : null);
			anims[i] = sign.AddComponent<Animator>();
			sign.AddComponent<StaticTutorialChanger>().TwoController = pads;
		}
		Host.Step(2);
		Assert.True(anims[0].GetBool("Launch"));
		Assert.False(anims[1].GetBool("Launch"));

		GameManager.instance.ControlType = GameManager.ControllerType.TwoControllers;
		anims[0].gameObject.SendMessage("IntroAnimEnded");
		Assert.Same(pads, anims[0].GetComponent<SpriteRenderer>().sprite);
		Assert.False(anims[0].enabled);
		Assert.True(Until(() => anims[0].GetBool("CadaTanto"), 8));
		Assert.True(anims[0].enabled);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SmallParts()
	{
		Load("Level1");
		Text fps = new GameObject("Fps").AddComponent<Text>();
		fps.gameObject.AddComponent<FpsCalculator>().FPSText = fps;
		DestroyAfterTime puff = new GameObject("Puff").AddComponent<DestroyAfterTime>();
		puff.time = 0.5f;
		GameObject late = new GameObject("Late");
		late.AddComponent<DestroyAfterTime>().time = 99;
		late.SetActive(false, 0.5f);
		GameObject bare = new GameObject("Bare");
		bare.SetActive(false, 1);
		Assert.False(bare.activeSelf);
		Assert.StartsWith("WARNING", Host.Log.Last());
		GameObject tweened = new GameObject("Tweened");
		DestroyAfterTime mb = tweened.AddComponent<DestroyAfterTime>();
		mb.time = 99;
		Scenes.Child("Trail", tweened).AddComponent<TrailRotator>().rotVec = Vector3.forward;
		Transform trail = Scenes.Child("RobotoTrail", RobotoActions.Instance.gameObject).AddComponent<RobotoTrail>().transform;
		Polvitos dust = Scenes.Sprite("Polvitos", Vector3.zero).AddComponent<Polvitos>();
		dust.Animatore = dust.gameObject.AddComponent<Animator>();
		Host.StepSeconds(0.4f);
		Assert.True(puff);
		Assert.True(late.activeSelf);
		Host.StepSeconds(0.7f);
		Assert.False(puff);
		Assert.False(late.activeSelf);
		Assert.Equal(FpsCalculator.fpsPerSecond.ToString(), fps.text);
		Assert.Equal(60, FpsCalculator.fpsPerSecond, 1);
		Assert.InRange(tweened.transform.eulerAngles.z, 50, 60);
		Assert.NotEqual(0, trail.eulerAngles.z);

		iTween.ShakePosition(tweened, Vector3.one, 10);
		iTween.ShakePosition(trail.gameObject, Vector3.one, 10);
		iTween.ShakePosition(tweened.transform.GetChild(0).gameObject, Vector3.one, 10);
		mb.RemoveTweens();
		Host.Step();
		Assert.Null(tweened.GetComponent<iTween>());
		Assert.NotNull(tweened.GetComponentInChildren<iTween>());
		mb.RemoveTweens(true);
		Host.Step();
		Assert.Null(tweened.GetComponentInChildren<iTween>());

		Host.SetAxis("Horizontal", 1);
		Host.Step();
		Assert.True(dust.Animatore.GetBool("Normal"));
		Assert.Equal(NokiPos.x - 30, dust.transform.position.x, 0);
		Press(KeyCode.Space);
		Assert.True(dust.Animatore.GetBool("JumpSides"));
		Scenes.Box("Step", new Vector3(NokiPos.x + 300, 8), new Vector2(400, 16), "Floor");
		Assert.True(Until(() => Noki.StepProcessor.availableToWalk, 2));
		Press(KeyCode.Space);
		Assert.True(Until(() => !Noki.StepProcessor.availableToWalk, 1));

		CanvasFixer bar = new GameObject("MenuBar").AddComponent<CanvasFixer>();
		Func<string, float, Image> image = (name, x) => {
			GameObject go = new GameObject(name);
			go.AddComponent<RectTransform>().position = new Vector3(x, 700);
			return go.AddComponent<Image>();
		};
		bar.cornerIzquierda = image("CornerLeft", 0);
		bar.cornerDerecha = image("CornerRight", 1280);
		bar.partecitaIzquierda = image("BarLeft", 0);
		bar.partecitaDerecha = image("BarRight", 0);
		bar.OptionsButton = image("Options", 640).gameObject.AddComponent<Button>();
		Cursor.lockState = CursorLockMode.Locked;
		new GameObject("Links").AddComponent<ComoHacerPlata>().LaunchHome();
		MenuHandler.instance.LaunchFacebook();
		Host.Step();
		Assert.Equal(new Vector2(100, 700), bar.partecitaIzquierda.rectTransform.anchoredPosition);
		Assert.Equal(new Vector2(-100, 701), bar.partecitaDerecha.rectTransform.anchoredPosition);
		Assert.Equal(490, bar.partecitaIzquierda.rectTransform.sizeDelta.x);
		Assert.Equal(490, bar.partecitaDerecha.rectTransform.sizeDelta.x);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.Equal(new[] { "http://game.example/", "https://www.facebook.com/ExampleGamePage" }, Host.OpenedUrls);

		Transform small = new GameObject("Small").AddComponent<ScaleToScreenSize>().transform;
		Host.Step();
		Screen.width = 1920;
		Screen.height = 1080;
		Transform large = new GameObject("Large").AddComponent<ScaleToScreenSize>().transform;
		Host.Step();
		Assert.Equal(new Vector3(1280, 720, 0), small.localScale);
		Assert.Equal(1920 * 0.66f, large.localScale.x, 2);
		Assert.Equal(1080 * 0.66f, large.localScale.y, 2);
		Assert.Empty(Errors);
	}
}
