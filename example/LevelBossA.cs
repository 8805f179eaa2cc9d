// LevelBossA: the boss. The first time, Noki and Roboto wait in their container while the scripted boss flies
// in, breaks down, falls, notices Noki and moves to the real boss; the real boss keeps pace with the camera
// (BossX on the screen), dropping anti-Roboto blocks behind it. The level ends far past the fight.
using UnityEngine;

public static partial class Scenes
{
	public const float BossX = 1000f, BossY = 370f, BossIntroX = 1400f, BossEndX = 4400f;

	static void LevelBossA(GameObject floor)
	{
		Solid(floor, -200, BossEndX + 400, 0);
		EndLevelAt(BossEndX);

		// the boss music starts muted (LevelConfig.SwitchBGM): this turns it on where Noki is when the intro ends
		BGMTrigger music = Box("BossMusicTrigger", new Vector3(NokiX, 64), new Vector2(128, 128), null, null, true)
			.AddComponent<BGMTrigger>();
		music.tracksToChange = new[] { new BGMTrigger.TrackChange { trackName = "Main", variantToUse = 0 } };

		// energy for the beam: three pickups in front of Noki; a fourth is the prefab of those EnergySpawnArea
		// puts on the floor ahead as the camera moves
		GameObject energy = null;
		for (int i = 0; i < 4; i++)
			energy = EnergyPickup(new Vector3(200 + 60 * i, 16));
		EnergySpawnArea spawn = Box("EnergySpawnArea", new Vector3(1100, 24), new Vector2(300, 16), null, null, true)
			.AddComponent<EnergySpawnArea>();
		spawn.prefabList = new[] { Host.Prefab(energy) };
		spawn.minDistanceInterval = 150;
		spawn.maxDistanceInterval = 300;

		GameObject root = new GameObject("BossA");
		GameObject go = Box("Boss", new Vector3(BossX, BossY), new Vector2(160, 160), "FlyingEnemy", root, true);
		go.AddComponent<Animator>();
		BossA boss = go.AddComponent<BossA>();
		boss.nokiContainer = new GameObject("NokiContainer");
		Object.FindObjectOfType<NokiController>().transform.parent = boss.nokiContainer.transform;
		Object.FindObjectOfType<RobotoActions>().transform.parent = boss.nokiContainer.transform;
		boss.bgmBoss = BuildBGM("BossFight");
		GameObject explosion = Sprite("Explosion", Vector3.zero);
		explosion.AddComponent<DestroyAfterTime>().time = 1;
		boss.explosionPrefab = Host.Prefab(explosion);
		boss.antiRobotoBlockPrefab = Host.Prefab(Box("AntiRobotoBlock", Vector3.zero, new Vector2(64, 64), "AntiRoboto", null, true));
		boss.antiRobotoBlockPrefab.AddComponent<AntiRobotoBlock>().glitches = new[] { BlankSprite() };
		// laid out for the camera's start: Die moves it along to where the camera is
		boss.activateAfterDeath = Sprite("Wreck", new Vector3(BossX, 32), root);
		boss.activateAfterDeath.AddComponent<PixelAnchor>();
		boss.activateAfterDeath.SetActive(false);
		boss.movementRange = 150;
		boss.verticalEasingPick = new[] { AnimationCurve.Linear(0, 0, 1, 1),
			new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 0.8f), new Keyframe(1, 1)) };
		boss.verticalEasing = boss.verticalEasingPick[0];

		// BossA.Start shows it the first time
		GameObject intro = boss.introContainer = Child("Intro", root);
		intro.AddComponent<Animator>();
		intro.SetActive(false);
		BossAScriptedIntro scripted = Sprite("ScriptedBoss", new Vector3(BossIntroX, BossY), intro).AddComponent<BossAScriptedIntro>();
		scripted.realBoss = boss;
		scripted.speed = 50;
		scripted.broken = true;
		scripted.scriptedNoki = Sprite("ScriptedNoki", new Vector3(NokiX, 0), intro).AddComponent<Animator>();
		scripted.scriptedRoboto = Sprite("ScriptedRoboto", new Vector3(RobotoX, RobotoY), intro).AddComponent<Animator>();
	}
}
