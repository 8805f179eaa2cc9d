using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchWorld : GameTest
{
	readonly ITestOutputHelper o;
	public ScratchWorld(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Boss()
	{
		typeof(BossA).GetField("firstTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
		Host.LoadScene("LevelBossA"); Host.Step(2);
		GameObject intro, wreck; BossAScriptedIntro s;
		var m = typeof(WorldTests).GetMethod("BuildBoss", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		object[] args = new object[3];
		BossA boss = (BossA)m.Invoke(null, args);
		s = (BossAScriptedIntro)args[1];
		for (int i = 0; i < 30*60 && s; i++) { Host.Step(); if (i % 30 == 0) o.WriteLine(i/60f + " " + s.transform.position + " " + s.GetComponent<iTween>()); }
		foreach (var l in Host.Log) o.WriteLine(l);
	}
}
