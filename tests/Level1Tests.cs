// Level1, the tutorial: each test loads it and finds its parts there (example/Level1.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class Level1Tests : GameTest
{
	/// <summary>
	/// Reads RobotoHUD.instance on every access rather than caching it, so after a Load it returns
	/// whatever instance is current at that moment.
	/// </summary>
	static RobotoHUD Hud { get { return RobotoHUD.instance; } }
	/// <summary>
	/// X and Y read Noki's position on every access, so tests copy X into a local before a move and
	/// compare against it afterwards.
	/// </summary>
	static float X { get { return Noki.transform.position.x; } }
	static float Y { get { return Noki.transform.position.y; } }
	/// <summary>
	/// First throws InvalidOperationException when no Transform has the name; when several share
	/// it, the one FindObjectsOfType lists first wins.
	/// </summary>
	static Transform Find(string name) { return Object.FindObjectsOfType<Transform>().First(t => t.name == name); }

	/// <summary>
	/// Holds an axis at a value for the given number of frames, then sets it back to zero. Later
	/// steps therefore see neutral input, and a following Axis call on another axis starts with the
	/// first one released.
	/// </summary>
	static void Axis(string axis, float value, int frames)
	{
		Host.SetAxis(axis, value);
		Host.Step(frames);
		Host.SetAxis(axis, 0);
	}

	[Fact]
	public void NokiRunsTurnsDucksForEachControlTypeAndWalksUpTheStep()
	{
		Load("Level1");
		Axis("Horizontal", 1, 30);
		// Thirty frames at full right input must carry Noki 90 to 100 units from the scene's start
		// x, about 3 to 3.3 units a frame.
		Assert.InRange(X - Scenes.NokiX, 90, 100);
		Assert.Equal(1, Noki.transform.localScale.x);
		Axis("Horizontal", -1, 2);
		// Facing is read from the sign of localScale.x; two frames of left input are enough to
		// flip it from 1 to -1.
		Assert.Equal(-1, Noki.transform.localScale.x);
		Host.SetKey(KeyCode.S, true);
		float x = X;
		Axis("Horizontal", -1, 30);
		// With S held, the same 30 frames of left input cover only 55 to 62 units, roughly 60
		// percent of the 90 to 100 covered without it.
		Assert.InRange(x - X, 55, 62);
		Host.SetKey(KeyCode.S, false);
		Axis("Horizontal", -1, 60);   // to the level's left end first: the step stays walkable after a wall
		Assert.Equal(16.01f, X, 2);

		// The step's bounds come from its collider, so the expected height follows the scene's
		// layout. Noki must rest 0.01 above the step's top edge, the same offset asserted for the
		// ground and the ledge top in the tests below.
		Bounds step = Find("Step").GetComponent<BoxCollider2D>().bounds;
		WalkTo(step.min.x + 20);
		Host.Step(10);
		Assert.Equal(step.max.y + 0.01f, Y, 2);
		Assert.True(Noki.grounded);

		// Under both controller types, 30 frames on "Horizontal" must leave X unchanged while
		// "Horizontal2" moves Noki 90 to 100 units. The two frames after each switch come before x
		// is sampled.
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
		// Any error collected in Errors during the run fails the test even when every behaviour
		// assert above has passed.
		Assert.Empty(Errors);
	}

	[Fact]
	public void NokiJumpsHopsShortWhenReleasedEarlyAndLands()
	{
		Load("Level1");
		// full and hop hold the highest Y seen in each jump.
		float full = 0, hop = 0;
		Host.SetKey(KeyCode.Space, true);
		Host.Step();
		Assert.Equal(1, Played("NokiJump"));
		// Space stays held for the whole loop, so full is the peak of a held jump. The loop runs
		// until Noki is back at or below 1 and grounded, with a cap of 120 frames so it cannot
		// spin forever if Noki never lands.
		for (int i = 0; i < 120 && (Y > 1 || !Noki.grounded); i++) { Host.Step(); full = Mathf.Max(full, Y); }
		Host.SetKey(KeyCode.Space, false);
		Assert.Equal(1, Played("NokiStepLand"));
		Host.StepSeconds(0.5f);
		Host.SetKey(KeyCode.Space, true);
		// This time Space is held for only 3 frames. The asserts below expect this hop to peak at
		// 60 to 80, against 90 to 100 for the held jump.
		Host.Step(3);
		Host.SetKey(KeyCode.Space, false);
		for (int i = 0; i < 60; i++) { Host.Step(); hop = Mathf.Max(hop, Y); }
		Assert.InRange(full, 90, 100);
		Assert.InRange(hop, 60, 80);
		Assert.Empty(Errors);
	}

	[Fact]
	public void NokiJumpsJustAfterWalkingOffTheLedgeNotLater()
	{
		Load("Level1");
		// On each pass Noki is put back 40 units before the ledge end on the ledge top, given 5
		// frames to settle, then walked 16 past the end. After 3 more frames Space must still give
		// upward velocity; after 12 it must not.
		foreach (int late in new[] { 12, 3 })
		{
			NokiPos = new Vector3(Scenes.Level1LedgeEnd - 40, Scenes.Level1LedgeTop);
			Host.Step(5);
			WalkTo(Scenes.Level1LedgeEnd + 16);
			Host.Step(late);
			Press(KeyCode.Space);
			Assert.Equal(late == 3, Noki.GetComponent<Rigidbody2D>().velocity.y > 0);
		}
	}

	[Fact]
	public void NokiDashesOnDoubleTapForTheDashDistanceOrToTheLedgeWall()
	{
		Load("Level1");
		// Starting 400 units short of the ledge leaves room for one full dash, but not for a
		// second one started from where the first stops.
		WalkTo(Scenes.Level1Ledge - 400);
		Press(KeyCode.D);
		Press(KeyCode.D);
		Assert.Equal(1, Played("NokiDash"));
		Assert.True(Noki.GetComponent<Animator>().GetBool("Dash"));
		float x = X;
		// The test calls DashStart itself, once the Dash flag is set. x is sampled just before the
		// call, so the distances below measure the dash alone.
		Noki.DashStart();
		Host.Step(5);
		Assert.True(Noki.dashing && X - x > 100);   // past the dash distance, slowing down
		Host.Step(15);
		Assert.False(Noki.dashing);
		// Over 20 frames the dash covers 180 to 220 units in total, after passing 100 within the
		// first 5.
		Assert.InRange(X - x, 180, 220);
		Host.StepSeconds(2);
		Press(KeyCode.D);
		Press(KeyCode.D);
		Noki.DashStart();
		Host.Step(20);
		Assert.False(Noki.dashing);
		// The second dash starts about 200 units from the ledge, so the ledge wall stops it: Noki
		// ends at Level1Ledge - 16.01 on the ground at y 0.01.
		Assert.Equal(Scenes.Level1Ledge - 16.01f, X, 2);
		Assert.Equal(0.01f, Y, 2);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ControllerDoubleTapNeedsTwoQuickTapsTheSameWay()
	{
		Load("Level1");
		// Under TwoControllers Noki moves on "Horizontal2", as the first test shows, so the taps
		// go to that axis.
		GameManager.instance.ControlType = GameManager.ControllerType.TwoControllers;
		Host.Step();
		List<int> dashes = new List<int>();
		// Each case is {first tap direction, second tap direction, frames between the taps}. A
		// right-right pair 20 frames apart and a right-left pair 2 frames apart both leave the
		// NokiDash count at 0. A left-left pair 2 frames apart brings it to 1, so the expected
		// list is 0, 0, 1.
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
	public void NokiClimbsTheLedgeWhileJumpIsHeld()
	{
		Load("Level1");
		WalkTo(Scenes.Level1Ledge - 20);
		Vector3 sensor = Find("ClimbSensor").position;
		Host.SetKey(KeyCode.Space, true);
		// With Space held next to the ledge, Noki must move exactly onto the ClimbSensor's
		// position and set the climbing flag.
		Assert.True(Until(() => NokiPos == sensor, 1));
		Assert.True(Noki.GetComponent<Animator>().GetBool("climbing"));
		Host.SetKey(KeyCode.Space, false);
		Host.StepSeconds(0.5f);
		// Releasing Space mid-climb does not undo it: half a second later Noki is still at the
		// sensor.
		Assert.Equal(sensor, NokiPos);
		// The two climbing callbacks are invoked by hand, in this order. Only after both does Noki
		// stand grounded on the ledge top.
		Noki.OnClimbingReachedFloor();
		Noki.OnFinishedClimbing();
		Host.Step(10);
		Assert.Equal(Scenes.Level1LedgeTop + 0.01f, Y, 2);
		Assert.True(Noki.grounded);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CardOpensTheSwitchThatShutsTheAntiRobotoBlocks()
	{
		Load("Level1");
		Tarjeta card = Object.FindObjectOfType<Tarjeta>();
		Switch sw = Object.FindObjectOfType<Switch>();
		WalkTo(card.transform.position.x);
		Press(KeyCode.E);
		// Picking the card up destroys it, and Unity's bool conversion of a destroyed object is
		// false. The pickup also locks Noki's controls.
		Assert.False(card);
		Assert.True(Noki.HasCard && Noki.lockControls);
		Noki.CardPickedUp();
		// Pressing E 50 units short of the switch starts the walk to it and uses up the card. Noki
		// ends exactly at the switch's x and turns invisible.
		WalkTo(sw.transform.position.x - 50);
		Press(KeyCode.E);
		Assert.True(Noki.walkingTowardsSwitch && !Noki.HasCard);
		Assert.True(Until(() => Noki.invisible, 1));
		Assert.Equal(sw.transform.position.x, X);
		Assert.False(sw.active);
		Assert.True(sw.GetComponent<Animator>().GetBool("ShutdownMachine"));
		sw.ShutdownAnimationEnded();
		Host.StepSeconds(0.5f);
		// Half a second after the shutdown animation ends, the scene still holds as many
		// AntiRobotoBlocks as the switch has in blocksAttached. By 1.1 s there are none.
		Assert.Equal(sw.blocksAttached.Count, Object.FindObjectsOfType<AntiRobotoBlock>().Length);
		Host.StepSeconds(0.6f);
		Assert.Empty(Object.FindObjectsOfType<AntiRobotoBlock>());
		// With the blocks gone, Roboto can pass x 1640 without dying.
		MoveRobotoTo(1700, 300);
		Assert.True(Roboto.transform.position.x > 1640 && !Roboto.isDying);
		float x = X;
		// Noki runs the usual 90 to 100 units in 30 frames again, so the controls are unlocked
		// once the switch sequence is over.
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
		// Holding Mouse X at 5 for 30 frames moves Roboto 5 × 30 = 150 units right once it has had
		// a second to get there.
		Axis("Mouse X", 5, 30);
		Host.StepSeconds(1);
		Assert.Equal(x + 150, Roboto.transform.position.x, 1);
		GameManager.instance.ControlType = GameManager.ControllerType.TwoControllers;
		Axis("RobotoXaxis_2_Controller", -1, 30);
		Host.StepSeconds(1);
		// The stick result is measured from the original x: Roboto ends 100 left of where it
		// started, not 100 left of where the mouse left it.
		Assert.Equal(x - 100, Roboto.transform.position.x, 1);
		List<float> ys = new List<float>();
		// With no input over 60 frames, Roboto's y must vary by at least 1 and at most 10 units;
		// this is the bobbing.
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
		// One platform costs 100 energy: 300 becomes 200.
		Assert.Equal(200, EnergyManager.playerEnergy);
		Assert.Equal(1, Played("RobotoPutsPlatform"));
		// With Roboto at Noki's x and 90 high, a press places no platform, so the count stays at
		// 1.
		MoveRobotoTo(Scenes.NokiX, 90);
		Mouse(0);
		Assert.Equal(1, Count("Platform(Clone)"));
		MoveRobotoTo(400, 200);
		Mouse(0);
		Assert.Equal(2, Count("Platform(Clone)"));
		// A platform placed from Roboto at height 200 ends with y between 148 and 158, 42 to 52
		// below Roboto.
		Assert.InRange(Object.FindObjectsOfType<Transform>().Last(t => t.name == "Platform(Clone)").position.y, 148, 158);
		Assert.Empty(Errors);
	}

	[Fact]
	public void RobotoSwitchesModeShownOnTheHUD()
	{
		Load("Level1");
		// The level starts in shield mode: the shield-enabled sprite is on and the shoot-enabled
		// sprite is off.
		Assert.True(Hud.shieldEnabledSprite.enabled && !Hud.shootEnabledSprite.enabled);
		foreach (bool shoot in new[] { true, false })
		{
			// The first switch goes to AGGRESIVE and the second back to PASSIVE. Each time, each
			// enabled/disabled sprite pair flips, and every switch plays RobotoToggle once.
			SwitchMode();
			Assert.Equal(shoot ? RobotoActions.Mode.AGGRESIVE : RobotoActions.Mode.PASSIVE, Roboto.mode);
			Assert.True(Hud.shootEnabledSprite.enabled == shoot && Hud.shootDisabledSprite.enabled != shoot
				&& Hud.shieldEnabledSprite.enabled != shoot && Hud.shieldDisabledSprite.enabled == shoot);
		}
		Assert.Equal(2, Played("RobotoToggle"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void EnergyPickedUpSpawnedAsTheCameraMovesAndShownOnTheHUD()
	{
		Load("Level1");
		// Counted before walking, so the drop by one below shows the pickup was removed.
		int pickups = Object.FindObjectsOfType<Energy>().Length;
		Host.SetAxis("Horizontal", 1);
		// Until's result is not asserted here; if energy never arrives, the energy check on the
		// next lines fails instead.
		Until(() => EnergyManager.playerEnergy > 0, 3);
		Host.SetAxis("Horizontal", 0);
		// One pickup gives 100 energy.
		Assert.Equal(100, EnergyManager.playerEnergy);
		Assert.Equal(1, Played("NokiPowerUp"));
		Assert.Equal(pickups - 1, Object.FindObjectsOfType<Energy>().Length);
		List<bool> bar = new List<bool>();
		// Sampling the first bar segment over 20 frames must catch it both on and off, so it
		// blinks. 0.3 s later it stays on and the second segment stays off: 100 energy lights one
		// segment.
		for (int i = 0; i < 20; i++) { Host.Step(); bar.Add(Hud.energyBar[0].enabled); }
		Assert.Contains(true, bar);
		Assert.Contains(false, bar);
		Host.StepSeconds(0.3f);
		Assert.True(Hud.energyBar[0].enabled && !Hud.energyBar[1].enabled);

		EnergySpawnArea area = Object.FindObjectOfType<EnergySpawnArea>();
		Transform spawned = null;
		// A spawned pickup is told apart from those placed in the level by its parent,
		// LevelConfig.Instance's transform. The lambda assigns spawned as it searches.
		Assert.True(Until(() => (spawned = Object.FindObjectsOfType<Energy>().Select(e => e.transform)
			.FirstOrDefault(t => t.parent == LevelConfig.Instance.transform)) != null, 10));
		// The spawn comes only after the camera has moved at least minDistanceInterval from its
		// start x.
		Assert.True(Camera.main.transform.position.x - Scenes.CameraX >= area.minDistanceInterval);
		Bounds b = area.GetComponent<Collider2D>().bounds;
		// The lower x bound allows 1 unit below the spawn area's left edge.
		Assert.InRange(spawned.position.x, b.min.x - 1, b.max.x);
		Assert.InRange(spawned.position.y, b.min.y, b.max.y);
		Assert.Empty(Errors);
	}

	[Fact]
	public void CheckpointBringsNokiRobotoAndTheCameraBackWithItsEnergy()
	{
		Load("Level1");
		Checkpoint cp = Object.FindObjectOfType<Checkpoint>();
		Vector3 pos = cp.transform.position;
		// Read before anything can change it, so the restored energy can be compared after the
		// respawn.
		int energy = cp.energyToGiveToPlayer;
		WalkTo(pos.x);
		// cameraLastPos is read after Noki reaches the checkpoint. It must lie right of the
		// starting camera, so the checkpoint stored the camera as it had moved.
		Vector3 cam = cp.cameraLastPos;
		Assert.True(cam.x > Scenes.CameraX);
		Press(KeyCode.R);
		// Right after R, Noki is back at the checkpoint's x and the camera within 2 units of the
		// stored position, but energy is 0. Roboto arrives 100 left of the checkpoint by 0.25 s,
		// and the stored energy returns by 0.55 s.
		Assert.Equal(pos.x, X, 1);
		Assert.InRange(Camera.main.transform.position.x, cam.x, cam.x + 2);
		Assert.Equal(0, EnergyManager.playerEnergy);
		Host.StepSeconds(0.25f);
		Assert.Equal(pos.x - 100, Roboto.transform.position.x, 5);
		Host.StepSeconds(0.3f);
		Assert.Equal(energy, EnergyManager.playerEnergy);
		Assert.Empty(Errors);
	}

	[Fact]
	public void EndLevelWaitsForNokiToLandThenTheZoneMapLoadsAndTheNextLevelStartsAfresh()
	{
		Load("Level1");
		WalkTo(Object.FindObjectOfType<Checkpoint>().transform.position.x);
		// A non-zero checkpoint position shows Level1 recorded a checkpoint. The Level2 load at
		// the end then checks that it does not carry into the next level.
		Assert.NotEqual(Vector3.zero, CheckPointsManager.instance.pos);
		EndLevel end = Object.FindObjectOfType<EndLevel>();
		// Dropped 300 above the end marker, Noki must fall below 100 while still enabled and be
		// disabled only afterwards, on landing.
		NokiPos = end.transform.position + new Vector3(0, 300);
		Assert.True(Until(() => Y < 100, 2));
		Assert.True(Noki.enabled);
		Assert.True(Until(() => !Noki.enabled, 1));
		Assert.True(InState(Noki.GetComponent<Animator>(), "EndLevel"));
		// The sprite is hidden by 0.45 s. By 2.05 s the game is in level selection with Level1 and
		// Level2 recorded. By 2.95 s ZoneMap is loaded, and it stays loaded 2 s later.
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
		Load("Level2");
		// Although Level1 stored a checkpoint, Level2 starts Noki at the scene's start x.
		Assert.Equal(Scenes.NokiX, X, 1);
	}

	[Fact]
	public void TutorialSignsShowTheControlTypeAndGlitch()
	{
		Load("Level1");
		// The order of signs follows FindObjectsOfType; signs[0] is used as any one of the signs.
		Animator[] signs = Object.FindObjectsOfType<StaticTutorialChanger>().Select(s => s.GetComponent<Animator>()).ToArray();
		Host.Step(20);
		Assert.False(signs[0].GetBool("Launch"));
		WalkTo(Object.FindObjectOfType<StaticTutorialTrigger>().transform.position.x - 40);
		// Walking to 40 units before the trigger launches exactly two signs.
		Assert.Equal(2, signs.Count(s => s.GetBool("Launch")));

		GameManager.instance.ControlType = GameManager.ControllerType.TwoControllers;
		signs[0].gameObject.SendMessage("IntroAnimEnded");
		// Under TwoControllers, IntroAnimEnded swaps in the TwoController sprite and disables the
		// animator. The animator is enabled again once CadaTanto is set.
		Assert.Same(signs[0].GetComponent<StaticTutorialChanger>().TwoController, signs[0].GetComponent<SpriteRenderer>().sprite);
		Assert.False(signs[0].enabled);
		Assert.True(Until(() => signs[0].GetBool("CadaTanto"), 8));
		Assert.True(signs[0].enabled);
		Load("Level1");
		Assert.True(StaticTutorialChanger.allTuts.All(t => t));   // the old level's signs are gone from the list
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
		// SetActive with a delay deactivates "Late" between 0.4 s and 1.1 s, while its 99-second
		// DestroyAfterTime keeps it alive. "Bare" has no DestroyAfterTime: it is deactivated at
		// once and a WARNING is logged.
		late.SetActive(false, 0.5f);
		GameObject bare = new GameObject("Bare");
		bare.SetActive(false, 1);
		Assert.False(bare.activeSelf);
		Assert.StartsWith("WARNING", Host.Log.Last());
		GameObject tweened = new GameObject("Tweened");
		DestroyAfterTime mb = tweened.AddComponent<DestroyAfterTime>();
		mb.time = 99;
		Scenes.Child("Trail", tweened).AddComponent<TrailRotator>().rotVec = Vector3.forward;
		Transform trail = Scenes.Child("RobotoTrail", Roboto.gameObject).AddComponent<RobotoTrail>().transform;
		Host.StepSeconds(0.4f);
		Assert.True(puff);
		Assert.True(late.activeSelf);
		Host.StepSeconds(0.7f);
		Assert.False(puff);
		Assert.False(late.activeSelf);
		Assert.Equal(FpsCalculator.fpsPerSecond.ToString(), fps.text);
		// FpsCalculator reports 60 to one decimal, and the Text shows the same value.
		Assert.Equal(60, FpsCalculator.fpsPerSecond, 1);
		Assert.InRange(tweened.transform.eulerAngles.z, 50, 60);

		Host.SetAxis("Mouse X", 5);
		Axis("Mouse Y", 5, 10);
		Host.SetAxis("Mouse X", 0);
		// Moving the mouse 5 right and 5 up each frame for 10 frames turns the trail to 43 to 47
		// degrees, about atan2(5, 5) = 45.
		Assert.InRange(trail.eulerAngles.z, 43, 47);

		iTween.ShakePosition(tweened, Vector3.one, 10);
		iTween.ShakePosition(tweened.transform.GetChild(0).gameObject, Vector3.one, 10);
		// RemoveTweens() takes the iTween off tweened but leaves its child's. RemoveTweens(true)
		// removes the child's as well.
		mb.RemoveTweens();
		Host.Step();
		Assert.Null(tweened.GetComponent<iTween>());
		Assert.NotNull(tweened.GetComponentInChildren<iTween>());
		mb.RemoveTweens(true);
		Host.Step();
		Assert.Null(tweened.GetComponentInChildren<iTween>());

		Polvitos dust = Polvitos.instance;
		Host.SetAxis("Horizontal", 1);
		Host.Step();
		Assert.True(dust.Animatore.GetBool("Normal"));
		// The dust follows 30 units behind Noki while running, and switches to JumpSides when Noki
		// jumps.
		Assert.Equal(X - 30, dust.transform.position.x, 0);
		Press(KeyCode.Space);
		Assert.True(dust.Animatore.GetBool("JumpSides"));

		Screen.width = 1920;
		Screen.height = 1080;
		Transform large = new GameObject("Large").AddComponent<ScaleToScreenSize>().transform;
		Host.Step();
		// With a 1920 × 1080 screen, ScaleToScreenSize scales to 0.66 of each side: 1267.2 by
		// 712.8.
		Assert.Equal(1920 * 0.66f, large.localScale.x, 2);
		Assert.Equal(1080 * 0.66f, large.localScale.y, 2);
		Assert.Empty(Errors);
	}
}
