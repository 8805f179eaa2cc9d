// Level2, Roboto's blocks and the hazards; Level3, a short level of such parts. x positions along the floor
// (its top at y = 0), met in this order walking right from x 100.
using UnityEngine;

public static partial class Scenes
{
	// Level2: energy 300, 400; a gap 600-984 crossed on a DragBlock (limits 664-920); an ExplosiveBlock 1300;
	// RobotoShotExplosiveBlocks 1600, 1800; energy 2000, 2100; checkpoint 2250; ProjectilesTrigger 2400
	// (rockets at 3100, 3300); FlyingEnemiesTrigger 3600 (a shooter at 4200, a rammer at 4400); a laser 4800;
	// a pit 5200-5296; BGMTrigger 5600; rain 5900; CameraTrigger 6200; RushCameraTrigger 6500-7100;
	// sunrise 7300; EndLevel 7600.
	static void Level2(GameObject floor)
	{
		Floor(floor, 8000, 600, 984, 5200, 5296);
		EnergyPickup(new Vector3(300, 16));
		EnergyPickup(new Vector3(400, 16));

		GameObject drag = Box("DragBlock", new Vector3(664, -32), new Vector2(128, 64), "Floor");
		drag.tag = "Interactive";
		DragBlock block = drag.AddComponent<DragBlock>();
		block.LimitLeft = 664;
		block.LimitRight = 920;

		GameObject explosive = Wall("ExplosiveBlock", 1300, "Blocker");
		explosive.tag = "Interactive";
		explosive.AddComponent<ExplosiveBlock>();
		foreach (float x in new[] { 1600f, 1800f })
			Wall("ShotBlock", x, "Blocker").AddComponent<RobotoShotExplosiveBlock>();
		EnergyPickup(new Vector3(2000, 16));
		EnergyPickup(new Vector3(2100, 16));
		CheckpointAt(2250);

		Transform noki = Object.FindObjectOfType<NokiController>().transform;
		GameObject rockets = Trigger("ProjectilesTrigger", 2400, 64);
		rockets.AddComponent<ProjectilesTrigger>().triggeredBy = new[] { noki };
		foreach (float x in new[] { 3100f, 3300f }) {
			Projectile rocket = Flier("Rocket", new Vector3(x, 32), new Vector2(16, 8), rockets, null).AddComponent<Projectile>();
			rocket.direction = new Vector2(-1, 0);
			rocket.speed = 2;   // 333 px/s
		}

		GameObject enemies = Trigger("FlyingEnemiesTrigger", 3600, 64);
		enemies.AddComponent<FlyingEnemiesTrigger>().triggeredBy = new[] { noki };
		FlyingEnemy shooter = Enemy("Shooter", new Vector3(4200, RobotoY), enemies);
		shooter.speed = 0.3f;   // 50 px/s
		shooter.ShootsPerSecond = 1;
		Enemy("Rammer", new Vector3(4400, 40), enemies).speed = 2;   // 333 px/s, no shots

		LaserAt(4800);
		BGMTrigger bgm = Trigger("BGMTrigger", 5600, 64).AddComponent<BGMTrigger>();
		bgm.tracksToChange = new[] { new BGMTrigger.TrackChange { trackName = "Main", variantToUse = 1 } };
		bgm.delay = 1;
		bgm.FadeInTime = 2;

		GameObject rain = new GameObject("RainSystem");
		rain.AddComponent<Animator>();
		rain.AddComponent<RainSystem>();
		Child("Drops", rain).AddComponent<ParticleSystem>().enableEmission = false;
		RainAt(5900, RainTrigger.TriggerType.TriggerRain, noki);
		RainAt(7300, RainTrigger.TriggerType.UntriggerRain, noki);

		CameraTrigger faster = Trigger("CameraTrigger", 6200, 64).AddComponent<CameraTrigger>();
		faster.triggeredBy = new[] { "Player" };
		faster.direction = Vector3.right;
		faster.speedOnEnter = 120;
		faster.speedChangeTime = 2;
		Trigger("RushCameraTrigger", 6800, 600).AddComponent<RushCameraTrigger>();
		EndLevelAt(7600);

		GameObject overlay = Sprite("Overlay", new Vector3(3000, 300, 40));
		OverlayableObject overlayable = overlay.AddComponent<OverlayableObject>();
		overlayable.cam = Camera.main;
		overlayable.ChildLoco = Sprite("Far", Vector3.zero, overlay);

		GameObject ambience = new GameObject("Ambience");
		ambience.AddComponent<AudioSource>().loop = true;
		ambience.AddComponent<SFXPickRandom>().sfxPickList = new[] { Clip("Wind0", 30), Clip("Wind1", 30) };
	}

	// Level3: energy 300, 400; a laser 700; a RobotoShotExplosiveBlock 1100; an anti-Roboto ceiling 1500
	// (from y 120 up: Roboto passes below it); a pit 1900-2000; checkpoint 2300; EndLevel 2700.
	static void Level3(GameObject floor)
	{
		Floor(floor, 3000, 1900, 2000);
		EnergyPickup(new Vector3(300, 16));
		EnergyPickup(new Vector3(400, 16));
		LaserAt(700);
		Wall("ShotBlock", 1100, "Blocker").AddComponent<RobotoShotExplosiveBlock>();
		GameObject ceiling = Box("AntiRobotoBlock", new Vector3(1500, 440), new Vector2(128, 640), "AntiRoboto");
		ceiling.AddComponent<AntiRobotoBlock>().glitches = new[] { BlankSprite(), BlankSprite() };
		CheckpointAt(2300);
		EndLevelAt(2700);
	}

	// The floor from -200 to end with walls at both ends, and a KillingZone down in each gap left in it.
	static void Floor(GameObject floor, float end, params float[] gaps)
	{
		Solid(floor, -264, -200, 720, WallBottom);
		Solid(floor, end, end + 64, 720, WallBottom);
		float left = -200;
		for (int i = 0; i < gaps.Length; i += 2) {
			Solid(floor, left, gaps[i], 0);
			Box("KillingZone", new Vector3((gaps[i] + gaps[i + 1]) / 2, -150), new Vector2(gaps[i + 1] - gaps[i], 100), null, null, true)
				.AddComponent<KillingZone>().objectsTagKilledByZone = new[] { "Player" };
			left = gaps[i + 1];
		}
		Solid(floor, left, end, 0);
	}

	// A block in Noki's way, too high to jump over.
	static GameObject Wall(string name, float x, string layer)
	{
		GameObject go = Box(name, new Vector3(x, 96), new Vector2(64, 192), layer);
		go.AddComponent<Animator>();
		return go;
	}

	// A trigger Noki cannot jump over.
	static GameObject Trigger(string name, float x, float width)
	{
		return Box(name, new Vector3(x, 200), new Vector2(width, 400), null, null, true);
	}

	// A body without gravity under a trigger, placed at pos in the world.
	static GameObject Flier(string name, Vector3 pos, Vector2 size, GameObject parent, string layer)
	{
		GameObject go = Box(name, Vector3.zero, size, layer, parent, true);
		go.transform.position = pos;
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<Animator>();
		return go;
	}

	// A flying enemy heading left, shooting forward (none while ShootsPerSecond is 0).
	static FlyingEnemy Enemy(string name, Vector3 pos, GameObject trigger)
	{
		FlyingEnemy enemy = Flier(name, pos, new Vector2(32, 32), trigger, "FlyingEnemy").AddComponent<FlyingEnemy>();
		enemy.direction = new Vector2(-1, 0);
		enemy.Weapon = FlyingEnemy.WeaponType.NormalShoot;
		enemy.ShootBeamPrefab = Object.FindObjectOfType<RobotoActions>().robotoBeamPrefab;
		enemy.SpriteredeRendererToChange = enemy.GetComponent<SpriteRenderer>();
		enemy.HittedSprite = BlankSprite();
		return enemy;
	}

	// A laser hung at y 300 shooting down to the floor: warns 1 s, emits 1 s, is off 1 s (a 3 s cycle), from the load on.
	static void LaserAt(float x)
	{
		GameObject go = Sprite("Laser", new Vector3(x, 300));
		go.transform.Rotate(new Vector3(0, 0, -90));
		go.AddComponent<Animator>();
		Laser laser = go.AddComponent<Laser>();
		laser.particles = Child("Particles", go).AddComponent<ParticleSystem>();
		laser.laserBody = Sprite("Body", Vector3.zero, go).transform;
		laser.bodyEnd = Sprite("End", Vector3.zero, go).transform;
		laser.collisionMask = FloorMask;
		laser.playerMask = LayerMask.GetMask("Player", "Roboto");
		laser.warningDurationTime = 1;
		laser.emitDurationTime = 1;
		laser.emitIntervalTime = 2;
	}

	static void RainAt(float x, RainTrigger.TriggerType type, Transform noki)
	{
		RainTrigger rain = Trigger(type == RainTrigger.TriggerType.TriggerRain ? "Rain" : "Sunrise", x, 64).AddComponent<RainTrigger>();
		rain.triggeredBy = new[] { noki };
		rain.triggerType = type;
	}
}
