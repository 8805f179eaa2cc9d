// Level1, the tutorial, as a player meets it walking right from Noki at x 100 (the floor's top at y = 0):
// Polvitos (Noki's dust), the tutorial trigger (x 300) launching two signs, energy pickups (550-650) and an
// EnergySpawnArea riding ahead of the camera, a low step (800-1000), the card (1200), the switch computer
// (1400) whose switch shuts the anti-Roboto blocks (1600) barring Roboto's way, a checkpoint (1800), a ledge
// to climb (2000-2400, 128 high, above a jump) with its ClimbSensor, EndLevel (2700).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const float Level1Ledge = 2000, Level1LedgeEnd = 2400, Level1LedgeTop = 128;

	static void Level1(GameObject floor)
	{
		Solid(floor, -64, 3000, 0);
		Solid(floor, -64, 0, 720, WallBottom);   // the level's left end
		Solid(floor, Level1Ledge, Level1LedgeEnd, Level1LedgeTop, WallBottom);

		GameObject dust = Sprite("Polvitos", new Vector3(NokiX, 0));
		dust.AddComponent<Polvitos>().Animatore = dust.AddComponent<Animator>();

		GameObject tutorial = new GameObject("Tutorial");
		Box("TutorialTrigger", new Vector3(300, 64), new Vector2(64, 128), null, tutorial, true)
			.AddComponent<StaticTutorialTrigger>().triggeredBy = new[] { Object.FindObjectOfType<NokiController>().transform };
		for (int i = 0; i < 2; i++) {
			GameObject sign = Sprite("Sign" + i, new Vector3(300 + 160 * i, 250), tutorial);
			sign.AddComponent<Animator>();
			StaticTutorialChanger changer = sign.AddComponent<StaticTutorialChanger>();
			changer.keyboardAndMouse = BlankSprite();
			changer.TwoController = BlankSprite();
			changer.OneController = BlankSprite();
		}

		for (int x = 550; x <= 650; x += 50)
			EnergyPickup(new Vector3(x, 16));
		EnergySpawnArea area = Box("EnergySpawnArea", new Vector3(CameraX + 740, 150), new Vector2(64, 96), null, null, true)
			.AddComponent<EnergySpawnArea>();
		area.minDistanceInterval = 120;
		area.maxDistanceInterval = 200;
		area.prefabList = new[] { Host.Prefab(EnergyPickup(Vector3.zero)) };

		Box("Step", new Vector3(900, 8), new Vector2(200, 16), "Floor");

		GameObject card = Box("Tarjeta", new Vector3(1200, 16), new Vector2(32, 32), null, null, true);
		card.tag = "Tarjeta";
		card.AddComponent<Animator>();
		card.AddComponent<Tarjeta>();

		GameObject computer = Box("SwitchComputer", new Vector3(1400, 32), new Vector2(128, 64), null, null, true);
		computer.tag = "SwitchComputer";
		computer.AddComponent<Animator>();
		Box("ActualSwitch", Vector3.zero, new Vector2(8, 64), null, computer, true).tag = "ActualSwitch";   // its first child
		Switch sw = computer.AddComponent<Switch>();
		sw.blocksAttached = new List<AntiRobotoBlock>();
		Sprite[] glitches = { BlankSprite(), BlankSprite() };
		for (int i = 0; i < 11; i++) {   // up past the top of the screen; Noki walks through
			AntiRobotoBlock block = Box("AntiRobotoBlock", new Vector3(1600, 32 + 64 * i), new Vector2(64, 64), "AntiRoboto", null, true)
				.AddComponent<AntiRobotoBlock>();
			block.glitches = glitches;
			sw.blocksAttached.Add(block);
		}

		CheckpointAt(1800);

		Box("ClimbSensor", new Vector3(Level1Ledge + 16, Level1LedgeTop), new Vector2(48, 80), null, null, true).tag = "ClimbSensor";

		EndLevelAt(2700);
	}
}
