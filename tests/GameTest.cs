// Every test starts from a clean engine with the example's scenes and its own PlayerPrefs file.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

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

	protected static NokiController Noki { get { return NokiController.Instance; } }
	protected static RobotoActions Roboto { get { return RobotoActions.Instance; } }
	protected static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }
	// How many copies of the sound are playing (SFXManager plays clones of its named children).
	protected static int Played(string sound) { return Object.FindObjectsOfType<AudioSource>().Count(a => a.name == sound + "(Clone)"); }
	protected static bool InState(Animator a, string state) { return a.GetCurrentAnimatorStateInfo(0).IsName(state); }

	protected static Animator MenuAnimator { get { return MenuHandler.instance.GetComponent<Animator>(); } }

	protected static string[] Errors { get { return Host.Log.Where(l => l.StartsWith("ERROR")).ToArray(); } }
}
