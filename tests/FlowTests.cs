using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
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
}
