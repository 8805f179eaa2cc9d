using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : GameTest
{
	static Vector3 NokiPos { get { return Noki.transform.position; } set { Noki.transform.position = value; } }
	static Transform Cam { get { return Camera.main.transform; } }
	static GameObject Trigger(string name, Vector3 pos, GameObject parent = null) { return Scenes.Box(name, pos, new Vector2(64, 64), null, parent, true); }
	static bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
		return done();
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
	public void BossAIntroFightDeathAndRetry()
	{
		typeof(BossA).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		Load("LevelBossA");
		GameObject intro, wreck;
		BossAScriptedIntro scripted;
		BossA boss = BuildBoss(out intro, out scripted, out wreck);
		BGM levelMusic = BGM.instance;
		Host.StepSeconds(1.1f);
		Assert.False(boss.gameObject.activeSelf);
		Assert.True(intro.activeSelf);
		Assert.False(Noki.gameObject.activeInHierarchy);
		Assert.Equal(1, Count("CutsceneBlackBars(Clone)"));
		Assert.True(Until(() => InState(intro.GetComponent<Animator>(), "BossAlert"), 20));
		Assert.True(InState(scripted.scriptedNoki, "NokiAlert"));
		Assert.False(levelMusic.tracks[0].variants[0].isPlaying);
		Assert.True(Until(() => !scripted, 10));
		Assert.True(boss.gameObject.activeSelf);
		Assert.False(intro.activeSelf);
		Assert.True(Noki.gameObject.activeInHierarchy);
		Assert.Equal("BossFight", BGM.instance.name.Replace("(Clone)", ""));
		Assert.Equal(60, AutoScroll.Instance.newSpeed);
		Host.StepSeconds(1.1f);
		Assert.Equal(0, Count("CutsceneBlackBars(Clone)"));
		Assert.NotEmpty(Object.FindObjectsOfType<AntiRobotoBlock>());
		Assert.NotEqual(300, boss.transform.position.y);

		for (int i = 0; i < 20; i++) boss.gameObject.SendMessage("OnRobotoBeamHit");
		Assert.Equal(0, boss.health);
		Assert.False(wreck.activeSelf);
		boss.gameObject.SendMessage("OnRobotoBeamHit");
		Assert.True(wreck.activeSelf);
		Assert.True(Until(() => !boss, 5));
		Assert.Null(wreck.GetComponent<PixelAnchor>());
		Assert.True(Count("Explosion(Clone)") > 1);

		Press(KeyCode.R);
		boss = BuildBoss(out intro, out scripted, out wreck);
		Host.Step();
		Assert.True(boss.gameObject.activeSelf);
		Assert.False(intro.activeSelf);
		Assert.True(Noki.gameObject.activeInHierarchy);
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
	public void CinematicsAndSceneTriggersLoadTheirScenes()
	{
		Load("Menu");
		Load("FirstWorldCinematic");
		new GameObject("CinematicIntro").AddComponent<CinematicIntro>();
		Press(KeyCode.Escape);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(GameManager.GameState.Playing, GameManager.instance.state);

		Trigger("Lock", NokiPos).AddComponent<LockPlayerTrigger>();
		GameObject eye = Scenes.Box("CameraBox", new Vector3(0, 0, 10), new Vector2(32, 32), null, Cam.gameObject, true);
		eye.tag = "Camera";
		eye.AddComponent<Rigidbody2D>().isKinematic = true;
		Trigger("Change", Cam.position + new Vector3(60, 0, 10)).AddComponent<ChangeSceneTrigger>().sceneName = "Level2";
		Host.SetAxis("Horizontal", 1);
		Host.Step(5);
		Assert.True(Noki.lockControls);
		Assert.Equal(0, Noki.GetComponent<Rigidbody2D>().velocity.x);
		Assert.True(Until(() => Application.loadedLevelName == "Level2", 2));
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.Empty(Errors);

		Load("CutsceneBossB");
		Host.StepSeconds(15.1f);
		Assert.Equal("CutsceneBossB", Application.loadedLevelName);
		Assert.Contains("'outro'", Errors[0]);

		Host.Log.Clear();
		Host.RegisterScene("Splash", () => {
			new GameObject("PressToStart").AddComponent<PressToStartButton>();
			new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
		});
		Load("Splash");
		Assert.False(Cursor.visible);
		Assert.Contains("'mainmenu'", Errors.Single());
		Host.StepSeconds(3.9f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Host.StepSeconds(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1, Count("MusicPlayer"));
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
