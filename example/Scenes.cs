// The scenes the scripts load, built in code as Unity's scene files would hold them: only the objects
// and fields the scripts look up, blank placeholder art, positions in pixels (the floor's top at y = 0).
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The host's settings and the level layout (x positions along the floor).
	public const float Gravity = 1500f;       // px/s^2, down
	public const float JumpForce = 33000f;    // NokiController.jumpForce.y (Rigidbody2D.AddForce)
	public const float NokiSpeed = 200f;      // NokiController.maxSpeed, px/s
	public const float ScrollSpeed = 30f;     // AutoScroll.newSpeed, px/s
	public const float NokiX = 100f, RobotoX = 200f, RobotoY = 150f;
	public const float CameraX = 640f, CameraY = 300f;

	public static Zone zone;
	public static readonly string[] Sounds = {
		"BlockShutdown", "BossBlock", "Checkpoint", "MenuMovementHighlight", "MenuSelectGameStart", "NokiDash",
		"NokiGetsCard", "NokiJump", "NokiLaserDeath", "NokiPowerUp", "NokiStepLand", "RobotoBeam", "RobotoDies",
		"RobotoHand", "RobotoPutsPlatform", "RobotoShield", "RobotoToggle", "RocketExplosion", "SwitchMuroOff", "Victory" };

	public static int FloorMask { get { return LayerMask.GetMask("Floor"); } }
	public static int BeamMask { get { return LayerMask.GetMask("FlyingEnemy", "Blocker"); } }
	public static int InteractiveMask { get { return LayerMask.GetMask("Floor", "Blocker"); } }

	public static void Register()
	{
		Physics2D.gravity = new Vector2(0, -Gravity);
		zone = ScriptableObject.CreateInstance<Zone>();
		zone.name = "Zone1";
		zone.mapScene = "ZoneMap";
		zone.levels = new[] { Level("Level1", true), Level("Level2", true), Level("Level3", true),
			Level("LevelBossA", true), Level("CutsceneBossB", false) };

		Host.RegisterScene("Splash", BuildSplash);
		Host.RegisterScene("Menu", BuildMenu);
		Host.RegisterScene("FirstWorldCinematic", BuildCinematic);
		foreach (Zone.Level l in zone.levels) {
			string scene = l.sceneName;
			if (scene.StartsWith("Level"))
				Host.RegisterScene(scene, () => BuildLevel(scene));
		}
		Host.RegisterScene("CutsceneBossB", BuildCutsceneBossB);
		Host.RegisterScene(zone.mapScene, BuildZoneMap);
	}

	static Zone.Level Level(string scene, bool onMap)
	{
		return new Zone.Level { sceneName = scene, visibleInMap = onMap };
	}

	// ---- scenes ----

	// The first scene: the GameSystemManager itself (its Awake plays the menu music; it survives loads), and
	// PressToStartButton, which hands on to "Menu" after 4 s.
	static void BuildSplash()
	{
		BuildCamera();
		BuildGameSystemManager();
		GameObject press = new GameObject("PressToStart");
		press.AddComponent<Text>().text = "Press to start";
		press.AddComponent<PressToStartButton>();
	}

	static void BuildMenu()
	{
		BuildGame();
		BuildCamera();
		BuildMenuUI();
	}

	static void BuildCinematic()
	{
		BuildCamera();
		GameObject go = new GameObject("CinematicWorld");
		CinematicWorld cinematic = go.AddComponent<CinematicWorld>();
		cinematic.pressToStart = Child("PressToStart", go).AddComponent<Text>();
		cinematic.pressToStart.text = "Press any key";
		cinematic.pressToStart.enabled = false;   // until the animation's AnimationEnded event
	}

	static void BuildCutsceneBossB()
	{
		BuildCamera();
		new GameObject("CutsceneBossB").AddComponent<CutsceneBossB>();
	}

	// The parts every level shares, then the level's own (Level1.cs, Level2.cs, LevelBossA.cs), laid along
	// the floor (its top at y = 0).
	public static void BuildLevel(string scene)
	{
		BuildGame();
		Camera cam = BuildCamera();
		cam.gameObject.AddComponent<AutoScroll>().newSpeed = ScrollSpeed;

		GameObject background = new GameObject("Background");
		GameObject layer = Sprite("Layer0", new Vector3(0, 0, 50), Child("Far", background));
		background.AddComponent<BackgroundParallax>().layers = new[] {
			new BackgroundParallax.ParallaxLayer { layer = layer, moveCameraRatio = 0.5f } };
		GameObject bird = Sprite("Bird", Vector3.zero);
		Rigidbody2D wings = bird.AddComponent<Rigidbody2D>();
		wings.gravityScale = 0;
		wings.mass = 0.01f;   // BirdsControl's push of about 1000 gives it about 1700 px/s
		BirdsControl birds = Child("Birds", layer.transform.parent.gameObject).AddComponent<BirdsControl>();
		birds.Bird1Prefab = birds.Bird2Prefab = birds.Bird3Prefab = Host.Prefab(bird);

		LevelConfig config = new GameObject("LevelConfig").AddComponent<LevelConfig>();
		config.bgm = BuildBGM(scene == "LevelBossA" ? "BossMusic" : "ZoneMusic");
		config.initTrigger = Child("InitMusic", config.gameObject).AddComponent<BGMTrigger>();
		config.initTrigger.tracksToChange = new[] { new BGMTrigger.TrackChange { trackName = "Main", variantToUse = 0 } };

		GameObject floor = Sprite("Floor", Vector3.zero);
		floor.layer = LayerMask.NameToLayer("Floor");
		BuildNoki(new Vector3(NokiX, 0));
		RobotoActions roboto = BuildRoboto(new Vector3(RobotoX, RobotoY));
		BuildHUD(roboto);
		new GameObject("InputHandler").AddComponent<InputHandler>().collitionLayers = InteractiveMask;

		switch (scene) {
		case "Level1": Level1(floor); break;
		case "Level2": Level2(floor); break;
		case "Level3": Level3(floor); break;
		case "LevelBossA": LevelBossA(floor); break;
		}
	}

	// A solid part of the level's floor object: ground, walls and ledges are one object, as the scripts
	// expect (StepProcessor steps up only where two floor objects meet: the floor and a step on it).
	// Walls and ledges start at WallBottom, clear of Noki's StepProcessor box (feet -2 to +6) even for a
	// frame of his jump: it gets one exit per collider, and leaving a wall's would drop the whole floor.
	const float WallBottom = 20;
	public static void Solid(GameObject floor, float left, float right, float top, float bottom = -64)
	{
		BoxCollider2D box = floor.AddComponent<BoxCollider2D>();
		box.offset = new Vector2((left + right) / 2, (top + bottom) / 2);
		box.size = new Vector2(right - left, top - bottom);
	}

	// Parts every level has: energy pickups, a checkpoint, the end.
	static GameObject EnergyPickup(Vector3 pos)
	{
		GameObject go = Box("Energy", pos, new Vector2(32, 32), null, null, true);
		go.AddComponent<Animator>();
		go.AddComponent<Energy>();
		return go;
	}

	static void CheckpointAt(float x)
	{
		GameObject checkpoint = Box("Checkpoint", new Vector3(x, 64), new Vector2(32, 128), null, null, true);
		checkpoint.AddComponent<Animator>();
		Checkpoint cp = checkpoint.AddComponent<Checkpoint>();
		cp.sytems = checkpoint.AddComponent<ParticleSystem>();
		cp.energyToGiveToPlayer = 100;
	}

	static void EndLevelAt(float x)
	{
		Box("EndLevel", new Vector3(x, 64), new Vector2(64, 128), null, null, true)
			.AddComponent<EndLevel>().triggeredBy = new[] { "Player" };
	}

	static void BuildZoneMap()
	{
		Camera cam = BuildCamera();
		CameraMoveLimit limit = cam.gameObject.AddComponent<CameraMoveLimit>();
		limit.limitCollider = Box("CameraLimits", new Vector3(900, CameraY), new Vector2(520, 0), null, null, true)
			.GetComponent<BoxCollider2D>();

		GameObject map = new GameObject("ZoneOverview");
		ZoneOverview overview = map.AddComponent<ZoneOverview>();
		overview.zone = zone;
		overview.transition = Child("Transition", map).AddComponent<TransitionFadeUpwards>();
		overview.textPressAnyKey = Child("PressAnyKey", map).AddComponent<Text>();
		overview.textPressAnyKey.text = "Press any key";
		overview.nokiMapPosition = Sprite("NokiMarker", Vector3.zero).transform;
		int i = 0;
		foreach (Zone.Level l in zone.levels) {
			if (l.visibleInMap)
				Sprite(l.sceneName + " Node", MapNode(i++), map).AddComponent<LevelNode>();
		}
	}

	// Where the n-th node shown on the map stands.
	public static Vector3 MapNode(int n)
	{
		return new Vector3(300 + 400 * n, CameraY + (n % 2) * 100, 0);
	}

	// ---- shared parts ----

	// The Game object of every playable scene, with its sounds, zone, transition and prefabs.
	public static Game BuildGame()
	{
		GameObject go = new GameObject("Game");
		Game game = go.AddComponent<Game>();
		game.world = go.AddComponent<World>();
		game.world.currentZone = zone;
		game.transition = Child("Transition", go).AddComponent<TransitionFadeUpwards>();

		GameObject sfx = Child("SFX", go);
		sfx.SetActive(false);   // the sounds are templates: SFXManager.PlaySound plays active copies
		game.sfx = sfx.AddComponent<SFXManager>();
		foreach (string sound in Sounds) {
			AudioSource source = Child(sound, sfx).AddComponent<AudioSource>();
			source.playOnAwake = true;
			source.clip = Clip(sound, 0.25f);
			source.gameObject.AddComponent<SFXDestroyWhenStopPlaying>();
		}

		GameObject bars = new GameObject("CutsceneBlackBars");
		bars.AddComponent<Animator>();
		game.cutsceneBlackBars = Host.Prefab(bars).AddComponent<CutsceneBlackBars>();
		game.energyAnimators = new[] { Controller("Energy1"), Controller("Energy2") };

		GameObject tv = new GameObject("TVUI");
		tv.AddComponent<Animator>();
		tv.AddComponent<TvEffectRuntime>();
		game.TVUIPrefab = Host.Prefab(tv);

		game.GameSystemManagerPrefab = Host.Prefab(BuildGameSystemManager());

		game.UIPrefab = Host.Prefab(BuildMenuUI().gameObject);
		return game;
	}

	// Menu music, settings, input, checkpoints (here they survive a reload) and the GameManager.
	public static GameObject BuildGameSystemManager()
	{
		GameObject system = new GameObject("GameSystemManager");
		AudioSource menuMusic = system.AddComponent<AudioSource>();
		menuMusic.clip = Clip("MenuMusic", 60f);
		menuMusic.loop = true;
		system.AddComponent<PersistanceSystem>();
		system.AddComponent<InputManager>();
		system.AddComponent<CheckPointsManager>();
		system.AddComponent<GameManager>();
		return system;
	}

	// The menu UI: main, options, in-game and confirmation menus are states of its Animator.
	public static MenuHandler BuildMenuUI()
	{
		GameObject ui = new GameObject("UI");
		ui.AddComponent<Animator>();
		ui.AddComponent<AudioListener>();
		MenuHandler menu = ui.AddComponent<MenuHandler>();
		menu.BackSprite = Child("BackSprite", ui);
		menu.BackSprite.AddComponent<Image>();
		menu.ConfirmationText = Child("ConfirmationText", ui).AddComponent<Text>();
		menu.musicSlider = Child("MusicSlider", ui).AddComponent<Slider>();
		menu.soundSlider = Child("SoundSlider", ui).AddComponent<Slider>();
		menu.insaneButton = Child("InsaneButton", ui).AddComponent<Button>();
		menu.continueButton = Child("ContinueButton", ui).AddComponent<Button>();
		menu.DarkPanel = Child("DarkPanel", ui).AddComponent<Image>();
		menu.DarkPanel.color = new Color(0, 0, 0, 0);
		foreach (string type in Enum.GetNames(typeof(GameManager.ControllerType)))
			Child(type, ui).AddComponent<Toggle>();   // in ControlType order

		// the top bar: CanvasFixer stretches its two middle parts between the corners and the options button
		CanvasFixer bar = Child("MenuBar", ui).AddComponent<CanvasFixer>();
		bar.cornerIzquierda = UIImage("CornerLeft", bar.gameObject, 0, 700);
		bar.cornerDerecha = UIImage("CornerRight", bar.gameObject, 1280, 700);
		bar.partecitaIzquierda = UIImage("BarLeft", bar.gameObject, 0, 0);
		bar.partecitaDerecha = UIImage("BarRight", bar.gameObject, 0, 0);
		bar.OptionsButton = UIImage("OptionsButton", bar.gameObject, 640, 700).gameObject.AddComponent<Button>();
		return menu;
	}

	static Image UIImage(string name, GameObject parent, float x, float y)
	{
		GameObject go = Child(name, parent);
		go.AddComponent<RectTransform>().position = new Vector3(x, y);
		return go.AddComponent<Image>();
	}

	public static Camera BuildCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(CameraX, CameraY, -10);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = 360;   // one world unit per screen pixel
		go.AddComponent<DepthOfFieldScatter>();
		return cam;
	}

	// Noki's pivot is at its feet.
	public static NokiController BuildNoki(Vector3 pos)
	{
		GameObject go = Box("Noki", pos, new Vector2(32, 64), "Player");
		go.GetComponent<BoxCollider2D>().offset = new Vector2(0, 32);
		go.tag = "Player";
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<Animator>();
		NokiController noki = go.AddComponent<NokiController>();
		noki.maxSpeed = NokiSpeed;
		noki.groundCheck = Child("GroundCheck", go).transform;
		noki.groundLayerMask = FloorMask;
		noki.jumpKey = new[] { KeyCode.Space, KeyCode.W, KeyCode.UpArrow };
		noki.duckKey = new[] { KeyCode.S, KeyCode.DownArrow };
		noki.actionKey = new[] { KeyCode.E };
		noki.jumpForce = new Vector2(0, JumpForce);
		Box("StepProcessor", new Vector3(0, 2), new Vector2(40, 8), null, go, true)
			.AddComponent<StepProcessor>();
		return noki;
	}

	public static RobotoActions BuildRoboto(Vector3 pos)
	{
		GameObject go = Box("Roboto", pos, new Vector2(32, 32), "Roboto", null, true);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		RobotoActions roboto = go.AddComponent<RobotoActions>();
		roboto.anim = go.AddComponent<Animator>();
		roboto.antiRobotoLayers = LayerMask.GetMask("AntiRoboto");

		GameObject point = Box("PlatformCreatorPoint", new Vector3(0, -48), new Vector2(64, 16), null, go, true);
		point.AddComponent<Rigidbody2D>().isKinematic = true;
		roboto.hologram = point.AddComponent<PlatformCreatorPoint>();
		roboto.platformCreatorPoint = point.transform;

		roboto.prefabPlatform = Host.Prefab(Box("Platform", Vector3.zero, new Vector2(64, 16), "Floor"));
		GameObject shield = Box("Shield", Vector3.zero, new Vector2(64, 64), null, null, true);
		shield.AddComponent<Animator>();
		shield.AddComponent<RobotoShield>();
		roboto.prefabShield = Host.Prefab(shield);

		GameObject beamGo = new GameObject("RobotoBeam");
		RobotoBeam beam = beamGo.AddComponent<RobotoBeam>();
		beam.beamBody = beamGo.AddComponent<LineRenderer>();
		beam.laserLoopFrames = new Texture[] { new Texture2D(8, 8), new Texture2D(8, 8) };
		beam.animFps = 20;
		beam.beamHitLayerMask = BeamMask;
		GameObject trail = new GameObject("BeamTrail");
		Child("Particles", trail).AddComponent<ParticleSystem>();
		beam.TrailPrefab = Host.Prefab(trail);
		beam.SmokePrefab = Host.Prefab(Sprite("BeamSmoke", Vector3.zero));
		beam.fxHitPrefab = Host.Prefab(Sprite("BeamHit", Vector3.zero));
		roboto.robotoBeamPrefab = Host.Prefab(beamGo);
		return roboto;
	}

	public static RobotoHUD BuildHUD(RobotoActions roboto)
	{
		GameObject go = new GameObject("RobotoHUD");
		RobotoHUD hud = go.AddComponent<RobotoHUD>();
		hud.roboto = roboto;
		hud.energyBar = new SpriteRenderer[3];
		for (int i = 0; i < hud.energyBar.Length; i++)
			hud.energyBar[i] = Sprite("EnergyBar" + i, new Vector3(20 * i, 0), go).GetComponent<SpriteRenderer>();
		hud.shieldEnabledSprite = HudIcon("ShieldEnabled", go);
		hud.shieldDisabledSprite = HudIcon("ShieldDisabled", go);
		hud.shootEnabledSprite = HudIcon("ShootEnabled", go);
		hud.shootDisabledSprite = HudIcon("ShootDisabled", go);
		return hud;
	}

	static SpriteRenderer HudIcon(string name, GameObject parent)
	{
		GameObject go = Sprite(name, Vector3.zero, parent);
		go.AddComponent<Animator>();
		return go.GetComponent<SpriteRenderer>();
	}

	// A level's music: one track whose variants BGMTrigger switches.
	public static BGM BuildBGM(string name)
	{
		GameObject go = new GameObject(name);
		BGM bgm = go.AddComponent<BGM>();
		AudioSource[] variants = new AudioSource[2];
		for (int i = 0; i < variants.Length; i++) {
			variants[i] = Child("Variant" + i, go).AddComponent<AudioSource>();
			variants[i].clip = Clip(name + i, 120f);
			variants[i].loop = true;
		}
		bgm.tracks = new[] { new BGM.Track { name = "Main", variants = variants } };
		return Host.Prefab(go).GetComponent<BGM>();
	}

	// ---- small helpers ----

	// A new object, placed at pos (local to parent when given).
	public static GameObject Child(string name, GameObject parent, Vector3 pos = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = pos;
		return go;
	}

	// An object with a blank sprite.
	public static GameObject Sprite(string name, Vector3 pos, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = pos;
		go.AddComponent<SpriteRenderer>().sprite = BlankSprite();
		return go;
	}

	// A box: a blank sprite with a BoxCollider2D of that size, on a named layer (null: Default).
	public static GameObject Box(string name, Vector3 pos, Vector2 size, string layer, GameObject parent = null, bool trigger = false)
	{
		GameObject go = Sprite(name, pos, parent);
		if (layer != null)
			go.layer = LayerMask.NameToLayer(layer);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	public static Sprite BlankSprite()
	{
		return UnityEngine.Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
	}

	public static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(22050 * seconds), 1, 22050, false);
	}

	static RuntimeAnimatorController Controller(string name)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.name = name;
		return controller;
	}
}
