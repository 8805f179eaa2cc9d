using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests : GameTest
{
	[Fact]
	public void BossAIntroFightDeathAndRetry()
	{
		Load("LevelBossA");
		BossAScriptedIntro scripted = Object.FindObjectOfType<BossAScriptedIntro>();
		BossA boss = scripted.realBoss;
		GameObject wreck = boss.activateAfterDeath;
		Host.StepSeconds(1.1f);
		Assert.False(boss.gameObject.activeSelf || Noki.gameObject.activeInHierarchy || Roboto.gameObject.activeInHierarchy);
		Assert.Equal(1, Count("CutsceneBlackBars(Clone)"));
		// breaks down, falls, then rises to Noki's height and stops in front of it: alert
		Assert.True(Until(() => InState(boss.introContainer.GetComponent<Animator>(), "BossAlert"), 20));
		Host.Step();
		Assert.False(scripted.IsInvoking("StartAnim"));   // the alert plays once
		Assert.InRange(scripted.transform.position.y - Noki.transform.position.y, 0, 2);
		Assert.True(InState(scripted.scriptedNoki, "NokiAlert") && InState(scripted.scriptedRoboto, "RobotoAlert"));
		Assert.False(BGM.instance.tracks[0].variants[0].isPlaying);
		// the move-in, from the first GoToRealBossPosition to the boss taking over, takes its 1.5 s
		Assert.True(Until(() => Noki.gameObject.activeInHierarchy, 3));
		float start = Time.time;
		Assert.True(Until(() => boss.gameObject.activeSelf, 8));
		// The move-in must last 1.5 s, give or take 0.05 s.
		Assert.InRange(Time.time - start, 1.45f, 1.55f);
		Assert.False(boss.introContainer.activeSelf || scripted);
		Assert.Equal(60, AutoScroll.Instance.newSpeed);
		AudioSource music = BGM.instance.tracks[0].variants[0];
		Assert.Equal("BossFight", BGM.instance.name);
		Assert.True(Until(() => !music.mute, 1) && music.isPlaying);
		Assert.Equal(0, Count("CutsceneBlackBars(Clone)"));

		// a beam hit as the player shoots it: aggressive mode, Roboto at the boss's height, mouse 1
		SwitchMode();
		EnergyManager.playerEnergy = 100;
		Assert.True(Until(() => Object.FindObjectsOfType<AntiRobotoBlock>().Length == 1, 2));
		Host.StepSeconds(0.1f);
		// it keeps its place on the screen as the camera scrolls, and moves up and down
		Assert.Equal(Scenes.BossX - Scenes.CameraX, boss.transform.position.x - Camera.main.transform.position.x);
		Assert.NotEqual(Scenes.BossY, boss.transform.position.y);
		// For one frame, Mouse Y equal to the height gap brings Roboto level with the boss. It is
		// then zeroed so Roboto stays there.
		Host.SetAxis("Mouse Y", boss.transform.position.y - Roboto.transform.position.y);
		Host.Step();
		Host.SetAxis("Mouse Y", 0);
		Host.StepSeconds(0.3f);
		Mouse(1);
		// The shot takes 5 health. With the 19 hits sent below, the 20th hit in all turns on the
		// wreck.
		Assert.True(Until(() => boss.health == 95, 0.5f));
		for (int i = 0; i < 19; i++) boss.gameObject.SendMessage("OnRobotoBeamHit");
		Assert.False(wreck.activeSelf);
		boss.gameObject.SendMessage("OnRobotoBeamHit");
		Assert.True(wreck.activeSelf);
		Assert.True(Until(() => Count("Explosion(Clone)") > 1, 2));
		Assert.True(Until(() => !boss, 5));
		Assert.Null(wreck.GetComponent<PixelAnchor>());

		// R restarts the level, and the intro does not play again.
		Press(KeyCode.R);
		boss = Object.FindObjectOfType<BossA>();
		Assert.True(boss && !boss.introContainer.activeSelf && Noki.gameObject.activeInHierarchy);
		Assert.Empty(Errors);
	}
}
