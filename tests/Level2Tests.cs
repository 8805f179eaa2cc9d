// Level2 and Level3 (example/Level2.cs): Roboto's blocks, the hazards, death, camera, music, sounds, rain.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class Level2Tests : GameTest
{
	/// <summary>
	/// With no name, this returns the first component of type T. First throws when nothing matches.
	/// </summary>
	static T Find<T>(string name = null) where T : Component { return Object.FindObjectsOfType<T>().First(c => name == null || c.name == name); }
	// Noki is put just left of a 64 px trigger and walks into it.
	static void WalkInto(Component trigger)
	{
		// Noki is placed on y 0, so WalkInto also moves Noki down to the ground from wherever it
		// was.
		float x = trigger.transform.position.x;
		NokiPos = new Vector3(x - 60, 0);
		WalkTo(x - 40);
	}

	[Fact]
	public void BeamBlowsUpShotBlocksAndFlyingEnemiesWhileThereIsEnergy()
	{
		Load("Level2");
		EnergyManager.playerEnergy = 100;
		// After one switch Roboto is in AGGRESIVE mode, as RobotoSwitchesModeShownOnTheHUD shows.
		SwitchMode();
		GameObject block = Find<RobotoShotExplosiveBlock>().gameObject;
		MoveRobotoTo(1450, Scenes.RobotoY);
		Mouse(1);
		Assert.Equal(1, Played("RobotoBeam"));
		Host.StepSeconds(0.2f);
		Assert.True(InState(block.GetComponent<Animator>(), "Explode"));
		Host.StepSeconds(0.5f);
		Assert.False(block);
		// A beam costs 20 energy: 100 becomes 80 after one shot, and 40 after the two shots at the
		// shooter.
		Assert.Equal(80, EnergyManager.playerEnergy);

		MoveRobotoTo(3650, Scenes.RobotoY);
		WalkInto(Find<FlyingEnemiesTrigger>());
		FlyingEnemy shooter = Find<FlyingEnemy>("Shooter");
		Mouse(1);
		Host.StepSeconds(0.3f);
		// The first hit leaves the shooter at life 1 and shows its hit sprite; the second kills
		// it.
		Assert.Equal(1, shooter.life);
		Assert.Same(shooter.HittedSprite, shooter.GetComponent<SpriteRenderer>().sprite);
		Mouse(1);
		Host.StepSeconds(0.3f);
		Assert.False(shooter.alive);
		Assert.True(shooter.GetComponent<Animator>().GetBool("Explode"));
		Host.StepSeconds(0.8f);
		Assert.False(shooter);
		Assert.Equal(40, EnergyManager.playerEnergy);
		EnergyManager.playerEnergy = 0;
		Mouse(1);
		// At zero energy, a click sets the HUD's no-energy state and fires no beam.
		Assert.True(InState(RobotoHUD.instance.shootEnabledSprite.GetComponent<Animator>(), "HUDNoEnergy"));
		Assert.Empty(Object.FindObjectsOfType<RobotoBeam>());
		Assert.Empty(Errors);
	}

	[Fact]
	public void ShieldStopsRocketsWhereTheyHitAndEndsASecondAfterRelease()
	{
		Load("Level2");
		EnergyManager.playerEnergy = 200;
		MoveRobotoTo(2460, 32);   // in front of Noki at the ProjectilesTrigger
		Host.SetMouseButton(1, true);
		Host.Step();
		// Holding the right button raises the shield for 100 energy, 200 becoming 100, and hides
		// the HUD while it is held.
		Assert.Equal(100, EnergyManager.playerEnergy);
		Assert.Equal(1, Played("RobotoShield"));
		Assert.False(RobotoHUD.instance.gameObject.activeSelf);
		WalkInto(Find<ProjectilesTrigger>());
		Projectile[] rockets = Object.FindObjectsOfType<Projectile>();
		// The indexes follow FindObjectsOfType's order. rockets[1] explodes at the shield and
		// stays where it hit, rockets[0] is destroyed, and Noki survives.
		Assert.True(Until(() => rockets[1].GetComponent<Animator>().GetBool("Explode"), 4));
		Vector3 hit = rockets[1].transform.position;
		Host.StepSeconds(0.5f);
		Assert.Equal(hit, rockets[1].transform.position);
		Assert.False(rockets[0]);
		Assert.True(Noki.enabled);

		Host.SetMouseButton(1, false);
		Host.Step();
		RobotoShield shield = Roboto.GetComponentInChildren<RobotoShield>();
		Assert.False(shield.GetComponent<Animator>().GetBool("Idle"));
		Assert.True(RobotoHUD.instance.gameObject.activeSelf);
		// The shield still exists 0.9 s after release and is gone by 1.1 s.
		Host.StepSeconds(0.9f);
		Assert.True(shield);
		Host.StepSeconds(0.2f);
		Assert.False(shield);
		Assert.Empty(Errors);
	}

	[Fact]
	public void DragBlockCarriesNokiOverTheGapWithinItsLimits()
	{
		Load("Level2");
		DragBlock drag = Find<DragBlock>();
		Transform block = drag.transform;
		WalkTo(650);
		MoveRobotoTo(block.position.x, block.position.y);
		Assert.True(InState(Roboto.anim, "RobotoDrag"));
		// Noki's offset from the block is taken before the drag. After 30 frames it must be
		// unchanged to three decimals, and Noki must stay at y 0.
		float onBlock = NokiPos.x - block.position.x;
		Host.SetMouseButton(0, true);
		Host.SetAxis("Mouse X", 20);   // the block follows at a fifth: 4 px a frame
		Host.Step(30);
		// Thirty frames at 4 px move the block 120 px. Sixty more frames would add 240, but the
		// block stops at LimitRight.
		Assert.InRange(block.position.x, drag.LimitLeft + 100, drag.LimitRight - 20);
		Assert.Equal(onBlock, NokiPos.x - block.position.x, 3);
		Assert.Equal(0, NokiPos.y, 1);
		Host.Step(60);
		Assert.Equal(drag.LimitRight, block.position.x);
		Host.SetMouseButton(0, false);
		Host.SetAxis("Mouse X", 0);
		WalkTo(1100, 2);
		Assert.True(NokiPos.x >= 1100);
		Assert.Equal(0, NokiPos.y, 1);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ExplosiveBlockInTheWayCostsEnergyAndGoes()
	{
		Load("Level2");
		GameObject block = Find<ExplosiveBlock>().gameObject;
		NokiPos = new Vector3(1150, 0);
		WalkTo(1300, 1);
		// The block stops Noki's walk between x 1240 and 1252.
		Assert.InRange(NokiPos.x, 1240, 1252);
		EnergyManager.playerEnergy = 50;
		MoveRobotoTo(block.transform.position.x, block.transform.position.y);
		block.layer = 0;   // off the InputHandler's layers: no longer hovered
		Host.Step();
		Assert.False(InputHandler.instance.isHoveringSomething);
		block.layer = LayerMask.NameToLayer("Blocker");
		Host.Step();
		// With 50 energy, clicking the block does nothing: it stays, energy stays at 50, and no
		// platform is placed. With 150 it costs 100, leaving 50.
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
		// The block is destroyed between 0.4 s and 0.6 s after the click, and Noki can then walk
		// past 1400.
		Assert.True(block);
		Host.StepSeconds(0.2f);
		Assert.False(block);
		WalkTo(1400, 1);
		Assert.True(NokiPos.x >= 1400);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TriggersLaunchRocketsAndFlyingEnemiesThatKill()
	{
		Load("Level2");
		MoveRobotoTo(3650, Scenes.RobotoY);   // in the shooter's line
		WalkInto(Find<FlyingEnemiesTrigger>());
		FlyingEnemy shooter = Find<FlyingEnemy>("Shooter"), rammer = Find<FlyingEnemy>("Rammer");
		Assert.True(shooter.alive && rammer.alive);
		Assert.True(Until(() => Roboto.isDying, 2));
		// The shooter kills Roboto while staying more than 300 units to its right.
		Assert.True(shooter.transform.position.x > Roboto.transform.position.x + 300);
		Assert.True(Until(() => !Noki.enabled, 3));
		Assert.True(InState(Noki.GetComponent<Animator>(), "DeathMissile"));
		// The rammer is already dead when Noki dies.
		Assert.False(rammer.alive);
		Host.StepSeconds(0.8f);
		Assert.False(rammer);

		Load("Level2");
		Rigidbody2D rocket = Find<Projectile>().GetComponent<Rigidbody2D>();
		Host.Step(5);
		// Before the trigger is entered, the rocket stays still; it flies left once Noki walks in.
		Assert.Equal(Vector2.zero, rocket.velocity);
		WalkInto(Find<ProjectilesTrigger>());
		Assert.True(rocket.velocity.x < 0);
		Assert.True(Until(() => !Noki.enabled, 3));
		Assert.True(InState(Noki.GetComponent<Animator>(), "DeathMissile"));
		Assert.True(rocket.GetComponent<Animator>().GetBool("Explode"));
		Host.StepSeconds(0.8f);
		Assert.False(rocket);
		Assert.Empty(Errors);
	}

	[Fact]
	public void LasersKillOnTheirCycleAndAntiRobotoBlocksKillRoboto()
	{
		Load("Level3");
		Laser laser = Find<Laser>();
		float x = laser.transform.position.x;
		NokiPos = new Vector3(x, 0);
		Host.StepSeconds(0.9f);
		// At 0.9 s the laser is emitting, but its end is not yet active and Noki survives. By 1.1
		// s the end is active and Noki has died of the laser. After 1 s more the laser is off, and
		// it turns on again within 1.1 s.
		Assert.True(Noki.enabled && laser.emitEnabled && !laser.bodyEnd.gameObject.activeSelf);
		Host.StepSeconds(0.2f);
		Assert.True(InState(Noki.GetComponent<Animator>(), "DeathLaser"));
		Assert.Equal(1, Played("NokiLaserDeath"));
		Assert.True(laser.bodyEnd.gameObject.activeSelf && laser.particles.enableEmission);
		Host.StepSeconds(1);
		Assert.False(laser.emitEnabled || laser.laserBody.gameObject.activeSelf);
		Assert.True(Until(() => laser.emitEnabled, 1.1f));
		// one with a first delay stays off until it is over
		Laser late = Object.Instantiate(laser);
		// firstShootTime is set to 1 on the copy.
		late.firstShootTime = 1;
		Host.Step();
		Assert.False(late.emitEnabled || late.laserBody.gameObject.activeSelf);
		Assert.True(Until(() => late.emitEnabled, 1.1f));

		Load("Level3");
		// Roboto over the laser is not dying at once, but is dying within a second.
		MoveRobotoTo(x, Scenes.RobotoY);
		Assert.False(Roboto.isDying);
		Assert.True(Until(() => Roboto.isDying, 1));

		Load("Level3");
		Transform block = Find<AntiRobotoBlock>().transform;
		MoveRobotoTo(block.position.x, Scenes.RobotoY);
		Assert.True(Roboto.isDying);
		// The x check confirms Roboto really reached the block, more than 500 units from the
		// laser, so the death comes from the block.
		Assert.True(Roboto.transform.position.x > x + 500);
		Assert.Empty(Errors);
	}

	[Fact]
	public void DeathInThePitTurnsTheTvOffAndReloadsRReloadsInsaneGoesBackToLevel1()
	{
		Load("Level2");
		NokiController first = Noki;
		NokiPos = new Vector3(5150, 0);
		WalkTo(5400, 2);
		// The pit destroys Noki, which Unity compares as null, and turns the TV effect off. By 1.2
		// s Noki is gone, and by 1.35 s Level2 is reloaded with a fresh Noki at the start x and
		// the TV back on.
		Assert.True(first == null && TvEffectRuntime.instance.turnedOff);
		Host.StepSeconds(1.2f);
		Assert.False(Noki);
		Host.StepSeconds(0.15f);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.True(Noki && !TvEffectRuntime.instance.turnedOff);
		Assert.Equal(Scenes.NokiX, NokiPos.x);
		NokiController second = Noki;
		Press(KeyCode.R);
		// R reloads at once, replacing Noki.
		Assert.True(second == null && Noki);
		GameManager.instance.runningInsaneGameMode = true;
		NokiPos = new Vector3(5150, 0);
		WalkTo(5400, 2);
		Host.StepSeconds(1.4f);
		// With the insane mode flag set, the same death leads to Level1 within 1.4 s.
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CameraScrollsSpeedsUpRushesShakesAndBirdsCross()
	{
		Load("Level2");
		AutoScroll scroll = AutoScroll.Instance;
		Transform layer = BackgroundParallax.instance.layers[0].layer.transform;
		float cx = Cam.position.x, lx = layer.position.x;
		Host.StepSeconds(1);
		// The camera scrolls by itself more than 20 units in a second, and always to a
		// whole-number x.
		Assert.True(Cam.position.x > cx + 20);
		Assert.Equal((int)Cam.position.x, Cam.position.x);
		// The first parallax layer moves left by half the camera's travel: a camera move of 40
		// moves the layer 20 left.
		Assert.Equal(lx - (Cam.position.x - cx) / 2, layer.position.x, 3);
		OverlayableObject over = Find<OverlayableObject>();
		// ChildLoco sits at 2000 plus a tenth of the object's offset from the camera: 300 to the
		// right gives 2030.
		Assert.Equal(2000 + (over.transform.position.x - Cam.position.x) * 0.1f, over.ChildLoco.transform.position.x, 2);

		CameraTrigger faster = Find<CameraTrigger>();
		float speed = faster.speedOnEnter, time = faster.speedChangeTime;
		WalkInto(faster);
		// The trigger destroys itself once entered. Scroll speed reaches speedOnEnter after
		// speedChangeTime.
		Assert.False(faster);
		Host.StepSeconds(time);
		Assert.Equal(speed, scroll.scrollSpeed);

		Transform rush = Find<RushCameraTrigger>().transform;
		cx = Cam.position.x;
		NokiPos = new Vector3(rush.position.x, 0);
		Host.Step(2);
		// Rush mode starts with Noki at the rush trigger, carries the camera over 3000 units in
		// half a second, and ends once Noki is 400 further right.
		Assert.True(scroll.rushmode);
		Host.StepSeconds(0.5f);
		Assert.True(Cam.position.x > cx + 3000);
		NokiPos += Vector3.right * 400;
		Host.Step(2);
		Assert.False(scroll.rushmode);

		// Shake puts an iTween on the camera and on the layer's grandparent. The camera's tween is
		// gone within 0.4 s.
		GameManager.instance.Shake();
		Assert.NotNull(Cam.GetComponent<iTween>());
		Assert.NotNull(layer.parent.parent.GetComponent<iTween>());
		Host.StepSeconds(0.4f);
		Assert.Null(Cam.GetComponent<iTween>());
		// One bird appears within 6 s and is gone within 3 s after that.
		Assert.True(Until(() => Count("Bird(Clone)") == 1, 6));
		Assert.True(Until(() => Count("Bird(Clone)") == 0, 3));
		Assert.Empty(Errors);
	}

	[Fact]
	public void MusicKeptAcrossTheZoneSwitchedForTheBossAndVariedWithFades()
	{
		Load("Level3");
		BGM bgm = BGM.instance;
		AudioSource[] variants = bgm.tracks[0].variants;
		GameManager.instance.MusicOn = 0.5f;   // the player's music volume, half
		Load("Level2");
		Press(KeyCode.R);
		// Loading another level and pressing R both leave the same BGM instance in place.
		Assert.Same(bgm, BGM.instance);

		BGMTrigger trigger = Find<BGMTrigger>("BGMTrigger");
		WalkInto(trigger);
		Host.StepSeconds(trigger.delay - 0.1f);
		// Before the trigger's delay has passed, the second variant stays muted. Just after, the
		// tracks swap and the second variant starts playing at a low volume, fading in.
		Assert.True(variants[1].mute);
		Host.StepSeconds(0.2f);
		Assert.True(variants[0].mute && !variants[1].mute && variants[1].isPlaying);
		Assert.InRange(variants[1].volume, 0.005f, 0.1f);
		Host.StepSeconds(trigger.FadeInTime);
		Assert.False(bgm.tracks[0].fadingIn);
		Assert.Equal(0.2f, variants[1].volume, 4);   // ends at the player's volume, not past it

		Load("LevelBossA");
		// The boss level destroys the zone's BGM and brings its own, whose name starts with
		// BossMusic.
		Assert.False(bgm);
		Assert.StartsWith("BossMusic", BGM.instance.name);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SoundsPlayAtVolumeAndUnknownOnesAreErrors()
	{
		Load("Level2");
		GameManager.instance.SoundOn = 0.5f;
		Press(KeyCode.R);
		Host.Step(10);
		Press(KeyCode.Space);
		AudioSource jump = Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "NokiJump(Clone)");
		Assert.True(jump.isPlaying);
		// With SoundOn at 0.5, the jump sound plays at volume 0.5. Its clone is destroyed within
		// 0.3 s, and Single throws unless exactly one exists.
		Assert.Equal(0.5f, jump.volume);
		Host.StepSeconds(0.3f);
		Assert.False(jump);
		AudioSource ambience = Find<SFXPickRandom>().GetComponent<AudioSource>();
		Assert.True(ambience.isPlaying);
		Assert.Contains(ambience.clip.name, new[] { "Wind0", "Wind1" });
		Assert.Empty(Errors);

		// An unknown sound name returns null and logs "doesn't exist". An SFXManager that was
		// added but not set up returns null and logs "uninitialized". Errors was checked empty
		// just before, so these two calls account for both entries.
		Assert.Null(Game.instance.sfx.PlaySound("Nothing"));
		Assert.Null(new GameObject("SFX2").AddComponent<SFXManager>().PlaySound("NokiJump"));
		Assert.Equal(2, Errors.Length);
		Assert.Contains("doesn't exist", Errors[0]);
		Assert.Contains("uninitialized", Errors[1]);
	}

	[Fact]
	public void RainAndSunriseKeptAcrossReloadsEndedByTheMainMenu()
	{
		Load("Level2");
		RainSystem rain = RainSystem.instance;
		ParticleSystem drops = rain.GetComponentInChildren<ParticleSystem>();
		Animator anim = rain.GetComponent<Animator>();
		Assert.False(rain.active);
		WalkInto(Find<RainTrigger>("Rain"));
		Assert.True(rain.active && drops.enableEmission && InState(anim, "Rain"));
		Press(KeyCode.R);
		// Reloading with R keeps the same single RainSystem, still raining.
		Assert.Same(rain, Assert.Single(Object.FindObjectsOfType<RainSystem>()));
		Assert.True(rain.active);
		WalkInto(Find<RainTrigger>("Sunrise"));
		Assert.False(rain.active || drops.enableEmission);
		Assert.True(InState(anim, "SunRise"));

		// Going to the main menu destroys the rain system and clears RainSystem.instance.
		GameManager.instance.ExitToMainMenu();
		Host.Step();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(rain);
		Assert.Null(RainSystem.instance);
		Assert.Empty(Errors);
	}
}
