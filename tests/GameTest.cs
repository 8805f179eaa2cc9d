// Every test starts from a clean engine with the example's scenes and its own PlayerPrefs file.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();

	protected GameTest()
	{
		Host.Reset();
		File.Delete(prefs);
		Host.PrefsPath = prefs;
		EnergyManager.playerEnergy = 0;
		Scenes.Register();
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefs);
	}

	// Loads a scene as the game would find it, and lets it start.
	protected static void Load(string scene, int frames = 2)
	{
		Host.LoadScene(scene);
		Host.Step(frames);
	}

	protected static void Press(KeyCode key, int frames = 1)
	{
		Host.SetKey(key, true);
		Host.Step(frames);
		Host.SetKey(key, false);
		Host.Step();
	}

	protected static Animator MenuAnimator { get { return MenuHandler.instance.GetComponent<Animator>(); } }

	protected static string[] Errors { get { return Host.Log.Where(l => l.StartsWith("ERROR")).ToArray(); } }
}
