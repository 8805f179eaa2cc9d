using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class Level2Tests : GameTest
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
	public void ProjectilesTriggerLaunchesItsProjectilesAndOneKillsNoki()
	{
		Load("Level1");
		GameObject trigger = Trigger("ProjectilesTrigger", new Vector3(250, 64), new Vector2(32, 128));
		trigger.AddComponent<ProjectilesTrigger>().triggeredBy = new[] { Noki.transform };
		Projectile rocket = Flier<Projectile>("Rocket", new Vector3(450, -16), trigger);
		rocket.direction = new Vector2(-1, 0);
		rocket.speed = 1;
		Rigidbody2D body = rocket.GetComponent<Rigidbody2D>();
		Host.Step(5);
		Assert.Equal(Vector2.zero, body.velocity);
		WalkTo(230);
		Host.Step(2);
		Assert.True(body.velocity.x < 0);
		for (int i = 0; i < 300 && Noki.enabled; i++) Host.Step();
		Assert.True(InState(Noki.GetComponent<Animator>(), "DeathMissile"));
		Assert.True(rocket.GetComponent<Animator>().GetBool("Explode"));
		Assert.True(Played("RocketExplosion") > 0);
		Host.StepSeconds(0.8f);
		Assert.True(rocket == null);
		Assert.Empty(Errors);
	}

	[Fact]
	public void FlyingEnemiesShootForwardOrDownAndExplodeOnTwoHitsOrTouchingNoki()
	{
		Load("Level1");
		EnergyManager.playerEnergy = 100;
		GameObject trigger = Trigger("FlyingEnemiesTrigger", new Vector3(150, 64), new Vector2(32, 128));
		trigger.AddComponent<FlyingEnemiesTrigger>().triggeredBy = new[] { Noki.transform };
		FlyingEnemy shooter = Enemy("Shooter", new Vector3(750, 86), trigger, 0, 1.5f, FlyingEnemy.ShootDirections.Forward);
		Enemy("Bomber", new Vector3(40, 486), trigger, 0, 2, FlyingEnemy.ShootDirections.Down);
		FlyingEnemy rammer = Enemy("Rammer", new Vector3(850, -32), trigger, 2, 0, FlyingEnemy.ShootDirections.Forward);
		Host.SetButton("RobotoSwitchMode", true);
		Host.Step(5);
		Host.SetButton("RobotoSwitchMode", false);
		Assert.False(shooter.alive);
		WalkTo(120);
		Assert.True(shooter.alive && rammer.alive);
		Shoot();
		Host.StepSeconds(0.4f);
		Assert.Equal(1, shooter.life);
		Assert.Same(shooter.HittedSprite, shooter.GetComponent<SpriteRenderer>().sprite);
		Host.StepSeconds(0.3f);
		RobotoBeam[] beams = Object.FindObjectsOfType<RobotoBeam>();
		Assert.Contains(beams, b => b.speed.x < 0 && b.speed.y == 0);
		Assert.Contains(beams, b => b.speed.x == 0 && b.speed.y < 0);
		Assert.False(Roboto.isDying);
		Shoot();
		Host.StepSeconds(0.5f);
		Assert.False(shooter.alive);
		Assert.True(shooter.GetComponent<Animator>().GetBool("Explode"));
		Assert.True(Roboto.isDying);
		Host.StepSeconds(3f);
		Assert.True(shooter == null);
		Assert.True(rammer == null);
		Assert.True(InState(Noki.GetComponent<Animator>(), "DeathMissile"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void LasersWarnThenEmitOnTheirCycleKillingNokiAndRobotoInTheBeam()
	{
		Load("Level1");
		Scenes.Box("Wall", new Vector3(400, 200), new Vector2(32, 400), "Floor");
		Laser low = BuildLaser(40), high = BuildLaser(Scenes.RobotoY);
		Host.StepSeconds(0.4f);
		Assert.True(Noki.enabled && !Roboto.isDying);
		Assert.True(high.emitEnabled && !high.bodyEnd.gameObject.activeSelf);
		Host.StepSeconds(0.2f);
		Assert.True(InState(Noki.GetComponent<Animator>(), "DeathLaser"));
		Assert.True(Played("NokiLaserDeath") > 0);
		Assert.False(Noki.enabled);
		Assert.True(Roboto.isDying);
		Assert.True(high.particles.enableEmission && high.bodyEnd.gameObject.activeSelf);
		Host.StepSeconds(0.5f);
		Assert.False(high.emitEnabled || high.laserBody.gameObject.activeSelf);
		Host.StepSeconds(0.5f);
		Assert.True(high.emitEnabled && low.emitEnabled);
		Assert.Empty(Errors);
	}

	[Fact]
	public void KillingZoneKillsNokiAndDestroysListedTagsAntiRobotoBlocksGlitchAndKillRoboto()
	{
		Load("Level1");
		Sprite plain = Scenes.BlankSprite();
		GameObject block = Scenes.Box("AntiRobotoBlock", new Vector3(Scenes.RobotoX + 200, Scenes.RobotoY), new Vector2(64, 64), "AntiRoboto");
		block.GetComponent<SpriteRenderer>().sprite = plain;
		block.AddComponent<AntiRobotoBlock>().glitches = new[] { Scenes.BlankSprite() };
		bool glitched = false;
		for (int i = 0; i < 300; i++) { Host.Step(); glitched |= block.GetComponent<SpriteRenderer>().sprite != plain; }
		Assert.True(glitched);
		Assert.False(Roboto.isDying);
		block.transform.position = Roboto.transform.position;
		Host.Step(2);
		Assert.True(Roboto.isDying);

		GameObject zone = Trigger("KillingZone", new Vector3(400, 16), new Vector2(64, 32));
		zone.AddComponent<KillingZone>().objectsTagKilledByZone = new[] { "Player", "Crate" };
		GameObject crate = Scenes.Box("Crate", new Vector3(400, 100), new Vector2(16, 16), null);
		crate.tag = "Crate";
		crate.AddComponent<Rigidbody2D>();
		NokiController noki = Noki;
		WalkTo(400);
		Assert.True(crate == null);
		Assert.True(noki == null);
		Assert.True(TvEffectRuntime.instance.turnedOff);
		Assert.Empty(Errors);
	}

	[Fact]
	public void DeathTurnsTheTvOffAndReloadsAfterASecondRReloadsInsaneGoesBackToLevel1()
	{
		Load("Level2");
		NokiController first = Noki;
		Trigger("KillingZone", Noki.transform.position, new Vector2(64, 64)).AddComponent<KillingZone>().objectsTagKilledByZone = new[] { "Player" };
		Host.Step();
		Assert.True(first == null && TvEffectRuntime.instance.turnedOff);
		Host.StepSeconds(1.2f);
		Assert.False(Noki);
		Host.StepSeconds(0.15f);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.True(Noki && !TvEffectRuntime.instance.turnedOff);
		NokiController second = Noki;
		Press(KeyCode.R);
		Assert.True(second == null && Noki);
		GameManager.instance.runningInsaneGameMode = true;
		Scenes.Box("Block", Roboto.transform.position, new Vector2(64, 64), "AntiRoboto");
		Host.StepSeconds(3.1f);
		Assert.True(TvEffectRuntime.instance.turnedOff);
		Host.StepSeconds(1.3f);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CameraScrollsRushesShakesAndClamps()
	{
		Load("Level1");
		AutoScroll scroll = AutoScroll.Instance;
		Transform layer = BackgroundParallax.instance.layers[0].layer.transform;
		float cx = Cam.position.x, lx = layer.position.x;
		Host.StepSeconds(1);
		Assert.True(Cam.position.x > cx + 20);
		Assert.Equal((int)Cam.position.x, Cam.position.x);
		Assert.Equal(lx - (Cam.position.x - cx) / 2, layer.position.x, 3);

		GameObject ignored = Trigger("Ignored", NokiPos);
		ignored.AddComponent<CameraTrigger>().triggeredBy = new[] { "Enemy" };
		CameraTrigger stop = Trigger("Stop", NokiPos).AddComponent<CameraTrigger>();
		stop.triggeredBy = new[] { "Player" };
		stop.direction = Vector3.right;
		stop.speedOnEnter = 10;
		Host.StepSeconds(0.1f);
		Assert.True(ignored);
		Assert.False(stop);
		Assert.InRange(scroll.scrollSpeed, 1, Scenes.ScrollSpeed - 1);
		Host.StepSeconds(1);
		cx = Cam.position.x;
		Host.StepSeconds(1);
		Assert.InRange(Cam.position.x - cx, 9, 11);
		cx = Cam.position.x;

		NokiPos = new Vector3(cx + 200, 32);
		Trigger("Rush", NokiPos).AddComponent<RushCameraTrigger>();
		Host.StepSeconds(0.5f);
		Assert.True(scroll.rushmode);
		Assert.True(Cam.position.x > cx + 50);
		NokiPos += Vector3.up * 300;
		Host.Step(2);
		Assert.False(scroll.rushmode);

		GameManager.instance.Shake();
		Assert.NotNull(Cam.GetComponent<iTween>());
		Assert.NotNull(layer.parent.parent.GetComponent<iTween>());
		Host.StepSeconds(0.4f);
		Assert.Null(Cam.GetComponent<iTween>());

		GameObject over = Scenes.Sprite("Overlayable", new Vector3(1000, 0));
		OverlayableObject o = over.AddComponent<OverlayableObject>();
		o.cam = Camera.main;
		o.ChildLoco = Scenes.Sprite("Loco", Vector3.zero, over);
		Host.Step();
		Assert.Equal(2000 + (1000 - Cam.position.x) * 0.1f, o.ChildLoco.transform.position.x, 2);

		GameObject bird = Scenes.Sprite("Bird", Vector3.zero);
		Rigidbody2D body = bird.AddComponent<Rigidbody2D>();
		body.gravityScale = 0;
		body.mass = 0.01f;
		BirdsControl birds = Scenes.Child("Birds", layer.parent.gameObject).AddComponent<BirdsControl>();
		birds.Bird1Prefab = birds.Bird2Prefab = birds.Bird3Prefab = Host.Prefab(bird);
		birds.nextBirdInMin = 0.1f;
		Assert.True(Until(() => Count("Bird(Clone)") == 1, 1));
		birds.nextBirdIn = 99;
		Assert.True(Until(() => Count("Bird(Clone)") == 0, 3));

		Cam.gameObject.AddComponent<CameraMoveLimit>().limitCollider =
			Scenes.Box("Limit", new Vector3(500, 300), new Vector2(200, 0), null, null, true).GetComponent<BoxCollider2D>();
		Host.Step();
		Assert.Equal(new Vector3(600, 300, -10), Cam.position);
		Assert.Empty(Errors);
	}

	[Fact]
	public void MusicKeptAcrossReloadsSwitchedAndVaried()
	{
		Load("Level1");
		BGM bgm = BGM.instance;
		AudioSource[] variants = bgm.tracks[0].variants;
		GameManager.instance.MusicOn = 0.5f;
		Press(KeyCode.R);
		Assert.Same(bgm, BGM.instance);
		Assert.Equal(0.2f, variants[0].volume, 3);

		BGMTrigger trigger = Trigger("BGMTrigger", NokiPos).AddComponent<BGMTrigger>();
		trigger.tracksToChange = new[] { new BGMTrigger.TrackChange { trackName = "Main", variantToUse = 1 } };
		trigger.delay = 0.5f;
		trigger.FadeInTime = 2;
		Host.StepSeconds(0.4f);
		Assert.True(variants[1].mute);
		Host.StepSeconds(1.1f);
		Assert.False(variants[1].mute);
		Assert.True(variants[0].mute);
		Assert.True(variants[1].isPlaying);
		Assert.InRange(variants[1].volume, 0.15f, 0.25f);
		Host.StepSeconds(1.1f);
		Assert.False(bgm.tracks[0].fadingIn);
		Assert.Equal(0.4f, variants[1].volume, 1);

		Load("LevelBossA");
		Assert.False(bgm);
		bgm = BGM.instance;
		Assert.StartsWith("BossMusic", bgm.name);
		Press(KeyCode.R);
		Assert.Same(bgm, BGM.instance);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SoundsPlayAtVolumeAndUnknownOnesAreErrors()
	{
		Load("Level1");
		GameManager.instance.SoundOn = 0.5f;
		Press(KeyCode.R);
		Host.Step(10);
		Press(KeyCode.Space);
		AudioSource jump = Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "NokiJump(Clone)");
		Assert.True(jump.isPlaying);
		Assert.Equal(0.5f, jump.volume);
		Host.StepSeconds(0.3f);
		Assert.False(jump);

		GameObject pick = new GameObject("Pick");
		AudioSource source = pick.AddComponent<AudioSource>();
		source.playOnAwake = false;
		pick.AddComponent<SFXPickRandom>().sfxPickList = new[] { Scenes.Clip("A", 1), Scenes.Clip("B", 1) };
		Host.Step();
		Assert.True(source.isPlaying);
		Assert.Contains(source.clip.name, new[] { "A", "B" });
		Assert.Empty(Errors);

		Assert.Null(Game.instance.sfx.PlaySound("Nothing"));
		Assert.Null(new GameObject("SFX2").AddComponent<SFXManager>().PlaySound("NokiJump"));
		Assert.Equal(2, Errors.Length);
		Assert.Contains("doesn't exist", Errors[0]);
		Assert.Contains("uninitialized", Errors[1]);
	}

	[Fact]
	public void RainAndSunriseEndedByTheMainMenu()
	{
		Load("Level1");
		GameObject rain = new GameObject("RainSystem");
		Animator anim = rain.AddComponent<Animator>();
		rain.AddComponent<RainSystem>();
		ParticleSystem drops = Scenes.Child("Drops", rain).AddComponent<ParticleSystem>();
		drops.enableEmission = false;
		foreach (RainTrigger.TriggerType type in new[] { RainTrigger.TriggerType.TriggerRain, RainTrigger.TriggerType.UntriggerRain }) {
			RainTrigger t = Trigger("Rain", new Vector3(type == RainTrigger.TriggerType.TriggerRain ? 100 : 500, 32)).AddComponent<RainTrigger>();
			t.triggeredBy = new Transform[] { null, Noki.transform };
			t.triggerType = type;
		}
		Host.Step(2);
		Assert.True(RainSystem.instance.active);
		Assert.True(drops.enableEmission);
		Assert.True(InState(anim, "Rain"));
		NokiPos = new Vector3(500, 32);
		Host.Step(2);
		Assert.False(RainSystem.instance.active);
		Assert.False(drops.enableEmission);
		Assert.True(InState(anim, "SunRise"));

		GameManager.instance.ExitToMainMenu();
		Host.Step();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(rain);
		Assert.Null(RainSystem.instance);
		Assert.Empty(Errors);
	}
}
