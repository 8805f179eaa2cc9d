using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests : GameTest
{

	static Vector3 NokiPos { get { return Noki.transform.position; } set { Noki.transform.position = value; } }
	static Transform Cam { get { return Camera.main.transform; } }
	static GameObject Trigger(string name, Vector3 pos, GameObject parent = null) { return Scenes.Box(name, pos, new Vector2(64, 64), null, parent, true); }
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
}
