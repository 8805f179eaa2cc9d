// Every test starts from a clean engine with the example's scenes and its own PlayerPrefs file.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, since they all drive the static Host and the game's static managers and
/// would collide if run in parallel.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();

	protected GameTest()
	{
		Host.Reset();
		// Path.GetTempFileName creates the file, so it is deleted here to start each test with no
		// saved prefs at all.
		File.Delete(prefs);
		Host.PrefsPath = prefs;
		// Game statics outlive a test in the same process, so each one a test can change is set
		// back here.
		EnergyManager.playerEnergy = 0;
		StaticTutorialChanger.allTuts.Clear();
		// a new run of the program: the boss's intro plays the first time
		typeof(BossA).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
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
		// The extra frame after release lets the game see the key go up before the next input.
		Host.Step();
	}

	protected static NokiController Noki { get { return NokiController.Instance; } }
	protected static RobotoActions Roboto { get { return RobotoActions.Instance; } }
	protected static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }
	// How many copies of the sound are playing (SFXManager plays clones of its named children).
	protected static int Played(string sound) { return Object.FindObjectsOfType<AudioSource>().Count(a => a.name == sound + "(Clone)"); }
	protected static bool InState(Animator a, string state) { return a.GetCurrentAnimatorStateInfo(0).IsName(state); }

	protected static Vector3 NokiPos { get { return Noki.transform.position; } set { Noki.transform.position = value; } }
	protected static Transform Cam { get { return Camera.main.transform; } }

	protected static bool Until(Func<bool> done, float seconds)
	{
		// Steps are counted at 60 frames a second, so 3 seconds is at most 180 frames. done() is
		// checked again on return, so false means the time ran out.
		for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
		return done();
	}

	protected static void Mouse(int button, int frames = 1)
	{
		Host.SetMouseButton(button, true);
		Host.Step(frames);
		Host.SetMouseButton(button, false);
		Host.Step();
	}

	// Noki walks right until it reaches x, stops or dies.
	protected static void WalkTo(float x, float seconds = 15)
	{
		Host.SetAxis("Horizontal", 1);
		Until(() => !Noki || !Noki.enabled || NokiPos.x >= x, seconds);
		Host.SetAxis("Horizontal", 0);
	}

	protected static void SwitchMode()
	{
		Host.SetButton("RobotoSwitchMode", true);
		Host.Step();
		Host.SetButton("RobotoSwitchMode", false);
		Host.Step();
	}

	// The mouse moves Roboto's target there in one frame; Roboto flies after it.
	protected static void MoveRobotoTo(float x, float y)
	{
		// The mouse axes are relative, so the move is the difference from Roboto's current target.
		Vector3 to = new Vector3(x, y), d = to - Roboto.mousePosition;
		Host.SetAxis("Mouse X", d.x);
		Host.SetAxis("Mouse Y", d.y);
		Host.Step();
		Host.SetAxis("Mouse X", 0);
		Host.SetAxis("Mouse Y", 0);
		// Stops within 4 units of the target or when Roboto dies, and waits at most 3 seconds.
		Until(() => Roboto.isDying || Vector3.Distance(Roboto.transform.position, to) < 4, 3);
	}

	protected static Animator MenuAnimator { get { return MenuHandler.instance.GetComponent<Animator>(); } }

	protected static string[] Errors { get { return Host.Log.Where(l => l.StartsWith("ERROR")).ToArray(); } }
}
