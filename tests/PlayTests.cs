using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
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
	public void RobotoBeamHitsEnemiesAndShotExplosiveBlocks()
	{
		Load("Level1");
		EnergyManager.playerEnergy = 100;
		SwitchMode();
		Host.StepSeconds(1);
		Vector3 at = new Vector3(Scenes.RobotoX, Scenes.RobotoY);
		FlyingEnemy fe = Enemy(at + new Vector3(120, 0));
		GameObject enemy = fe.gameObject;
		Mouse(1);
		Assert.Equal(1, Played("RobotoBeam"));
		Assert.Equal(80, EnergyManager.playerEnergy);
		Host.StepSeconds(0.5f);
		Assert.Equal(1, fe.life);
		Mouse(1);
		Host.StepSeconds(0.5f);
		Assert.False(fe.alive);
		Host.StepSeconds(0.5f);
		Assert.False(enemy);
		GameObject block = Scenes.Box("ShotBlock", at + new Vector3(120, 0), new Vector2(32, 64), "Blocker");
		block.AddComponent<Animator>();
		block.AddComponent<RobotoShotExplosiveBlock>();
		Host.Step();
		Mouse(1);
		Host.StepSeconds(0.2f);
		Assert.True(block.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Explode"));
		Host.StepSeconds(0.5f);
		Assert.False(block);
		Assert.Equal(40, EnergyManager.playerEnergy);
		Assert.Empty(Errors);
		EnergyManager.playerEnergy = 0;
		Mouse(1);
		Assert.True(Hud.shootEnabledSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HUDNoEnergy"));
		Assert.Empty(Object.FindObjectsOfType<RobotoBeam>());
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

	[Fact]
	public void RobotoBeamHitsEachEnemyAlongItOnce()
	{
		Load("Level1");
		EnergyManager.playerEnergy = 100;
		SwitchMode();
		Host.StepSeconds(1);
		FlyingEnemy a = Enemy(new Vector3(Scenes.RobotoX + 120, Scenes.RobotoY)), b = Enemy(new Vector3(Scenes.RobotoX + 120, Scenes.RobotoY));
		Mouse(1);
		Host.StepSeconds(0.5f);
		Assert.Equal(new[] { 1, 1 }, new[] { a.life, b.life });
	}

	[Fact]
	public void RobotoShieldStopsProjectilesAndEndsASecondAfterRelease()
	{
		Load("Level1");
		EnergyManager.playerEnergy = 200;
		Host.SetMouseButton(1, true);
		Host.Step();
		Assert.Equal(100, EnergyManager.playerEnergy);
		Assert.False(Hud.gameObject.activeSelf);
		Assert.Equal(1, Played("RobotoShield"));
		GameObject shot = Scenes.Box("Projectile", new Vector3(Scenes.RobotoX + 150, Scenes.RobotoY), new Vector2(16, 8), null, null, true);
		shot.AddComponent<Rigidbody2D>().gravityScale = 0;
		shot.AddComponent<Animator>();
		Projectile p = shot.AddComponent<Projectile>();
		p.direction = new Vector2(-1, 0);
		p.speed = 2;
		Host.Step();
		p.launch();
		Host.StepSeconds(0.5f);
		Assert.True(shot.GetComponent<Animator>().GetBool("Explode"));
		Assert.Equal(1, Played("RocketExplosion"));
		Host.SetMouseButton(1, false);
		Host.StepSeconds(0.3f);
		Assert.False(Hud.gameObject.activeSelf);
		Host.StepSeconds(0.3f);
		Assert.True(Hud.gameObject.activeSelf);
		Assert.False(shot);
		Assert.False(Roboto.GetComponentInChildren<RobotoShield>().GetComponent<Animator>().GetBool("Idle"));
		Host.StepSeconds(1);
		Assert.Null(Roboto.GetComponentInChildren<RobotoShield>());
		Assert.Empty(Errors);
	}

	[Fact]
	public void DraggedBlockMovesAlongItsAxisWithinLimitsCarryingNoki()
	{
		Load("Level1");
		GameObject block = Scenes.Box("DragBlock", new Vector3(200, 150), new Vector2(96, 32), "Floor");
		block.tag = "Interactive";
		DragBlock drag = block.AddComponent<DragBlock>();
		drag.LimitLeft = 150;
		drag.LimitRight = 300;
		Noki.transform.position = new Vector3(200, 198);
		Host.Step(5);
		Assert.Equal(1, Played("RobotoHand"));
		Host.SetMouseButton(0, true);
		Host.SetAxis("Mouse X", 10);
		Host.Step(30);
		Assert.Equal(new Vector3(260, 150), block.transform.position);
		Assert.Equal(new Vector3(260, 198), Noki.transform.position);
		Host.Step(30);
		Assert.Equal(300, block.transform.position.x);
		Host.SetMouseButton(0, false);
		Host.Step(10);
		Assert.Equal(300, block.transform.position.x);
		Assert.Equal(198, Y);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ExplosiveBlockReleasedOverCostsEnergyAndIsDestroyed()
	{
		Load("Level1");
		GameObject block = Scenes.Box("Explosive", new Vector3(Scenes.RobotoX, Scenes.RobotoY), new Vector2(64, 64), "Blocker");
		block.tag = "Interactive";
		block.AddComponent<Animator>();
		block.AddComponent<ExplosiveBlock>();
		EnergyManager.playerEnergy = 50;
		Host.Step(5);
		Mouse(0);
		Host.StepSeconds(1);
		Assert.True(block);
		Assert.Equal(50, EnergyManager.playerEnergy);
		Assert.Equal(0, Count("Platform(Clone)"));
		EnergyManager.playerEnergy = 150;
		Mouse(0);
		Assert.Equal(50, EnergyManager.playerEnergy);
		Assert.Equal(1, Played("BlockShutdown"));
		Assert.True(block.GetComponent<Animator>().GetBool("Destroy"));
		Host.StepSeconds(0.4f);
		Assert.True(block);
		Host.StepSeconds(0.2f);
		Assert.False(block);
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
}
