// The start: Unity's part (the host). Registers the scenes, loads the splash and lets it hand on to "Menu",
// then runs the commands read from standard input, printing the game's new log lines and a one-line state after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const string Help =
		"commands: press KEY [frames] | hold KEY | release KEY | button NAME [frames] | axis NAME VALUE |\n" +
		"  mouse BUTTON [frames] | click METHOD [ARG] | slider music|sound VALUE | event METHOD [ARG] | wait N | quit\n" +
		"  (KEY is a KeyCode name: Space, Escape, A, D, LeftArrow, E, R, N...; A/D and the arrows drive the Horizontal axis)";

	static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
	static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	static int logShown;
	static TextWriter output;

	public static void Main()
	{
		output = Console.Out;
		Console.SetOut(TextWriter.Null);   // the stand-in's Debug also writes to the console: the host prints Host.Log itself
		Host.PrefsPath = Environment.GetEnvironmentVariable("EXAMPLE_PREFS")
			?? Path.Combine(Directory.GetCurrentDirectory(), "example-prefs.txt");
		Scenes.Register();
		Host.LoadScene("Splash");
		// Steps until the splash loads another scene; if it never does, this loop never ends.
		while (Application.loadedLevelName == "Splash")
			Frames(1);
		Frames(5);
		output.WriteLine(Help);
		Report();

		string line;
		while (!Host.Quitted && (line = Prompt()) != null) {
			string[] words = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);   // '#' starts a comment
			if (words.Length == 0)
				continue;
			if (words[0] == "quit")
				break;
			try {
				Run(words);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException) {
				output.WriteLine("? " + e.Message + "\n" + Help);
				continue;
			}
			Report();
		}
		if (Host.Quitted)
			output.WriteLine("The game quit (Application.Quit).");
	}

	/// <summary>
	/// Redirected input is echoed after the prompt, so the output reads as a transcript. An
	/// interactive terminal shows only the prompt.
	/// </summary>
	static string Prompt()
	{
		if (!Console.IsInputRedirected)
			output.Write("> ");
		string line = Console.ReadLine();
		if (line != null && Console.IsInputRedirected)
			output.WriteLine("> " + line);
		return line;
	}

	static void Run(string[] w)
	{
		int frames;   // read before any input is set down, so that a bad count leaves none held
		switch (w[0]) {
		case "press":
			frames = Count(w, 2, 1);
			Hold(Key(w[1]), true);
			Frames(frames);
			Hold(Key(w[1]), false);
			Frames(1);
			break;
		case "hold":
			Hold(Key(w[1]), true);
			Frames(1);
			break;
		case "release":
			Hold(Key(w[1]), false);
			Frames(1);
			break;
		case "button":
			frames = Count(w, 2, 1);
			Host.SetButton(w[1], true);
			Frames(frames);
			Host.SetButton(w[1], false);
			Frames(1);
			break;
		case "axis":
			// The last word is the value and the rest is the name; with one word after axis, the
			// name is empty. The value is kept and set again every frame until it is changed.
			axes[string.Join(" ", w, 1, w.Length - 2)] = Number(w[w.Length - 1]);   // names may hold spaces: axis Mouse X 2
			Frames(1);
			break;
		case "mouse":
			int button = int.Parse(w[1]);
			frames = Count(w, 2, 1);
			Host.SetMouseButton(button, true);
			Frames(frames);
			Host.SetMouseButton(button, false);
			Frames(1);
			break;
		case "click":
			if (!MenuHandler.instance || !MenuHandler.instance.gameObject.activeInHierarchy)
				throw new ArgumentException("no menu to click");
			// Only these two buttons are checked for interactable; any other method is sent as it
			// is.
			Button menuButton = w[1] == "ContinueJourney" ? MenuHandler.instance.continueButton
				: w[1] == "InsaneJourney" ? MenuHandler.instance.insaneButton : null;
			if (menuButton != null && !menuButton.interactable) {
				output.WriteLine("refused: the " + w[1] + " button is not interactable");
				break;
			}
			Send(MenuHandler.instance.gameObject, w);
			Frames(1);
			break;
		case "slider":
			if (!MenuHandler.instance)
				throw new ArgumentException("no menu");
			// The value goes in first, because SetMusic and SetSound read it from the slider.
			bool music = w[1] == "music";
			(music ? MenuHandler.instance.musicSlider : MenuHandler.instance.soundSlider).value = Number(w[2]);
			MenuHandler.instance.gameObject.SendMessage(music ? "SetMusic" : "SetSound");
			Frames(1);
			break;
		case "event":
			List<GameObject> targets = ObjectsWith(w[1]);
			if (targets.Count == 0)
				output.WriteLine("no live object has " + w[1]);
			foreach (GameObject go in targets)
				Send(go, w);
			Frames(1);
			break;
		case "wait":
			Frames(Count(w, 1, 1));
			break;
		default:
			throw new ArgumentException("unknown command " + w[0]);
		}
	}

	// Steps frames; the keyboard's A/D and arrows drive the Horizontal axis, as Unity's input settings do.
	static void Frames(int n)
	{
		string scene = null;
		for (int i = 0; i < n; i++) {
			scene = Application.loadedLevelName;
			// Keys win over a stored Horizontal value. D alone gives 1 and A alone gives -1; both
			// or neither fall back to the stored value, or to 0.
			float right = held.Contains(KeyCode.D) || held.Contains(KeyCode.RightArrow) ? 1 : 0;
			float left = held.Contains(KeyCode.A) || held.Contains(KeyCode.LeftArrow) ? 1 : 0;
			foreach (KeyValuePair<string, float> axis in axes)
				Host.SetAxis(axis.Key, axis.Value);
			float horizontal;
			axes.TryGetValue("Horizontal", out horizontal);
			Host.SetAxis("Horizontal", right != left ? right - left : horizontal);
			Host.Step();
		}
		if (scene != null && scene != Application.loadedLevelName)
			Host.Step();   // a scene loaded in the last frame starts before the next command, as in Unity
	}

	static void Hold(KeyCode key, bool down)
	{
		if (down)
			held.Add(key);
		else
			held.Remove(key);
		Host.SetKey(key, down);
	}

	// SendMessage w[1] to go, with w[2] as an int, bool, float or string argument when given.
	static void Send(GameObject go, string[] w)
	{
		if (w.Length < 3) {
			go.SendMessage(w[1]);
			return;
		}
		int i;
		bool b;
		float f;
		// Tried in this order, so 3 goes as an int, true as a bool, 1.5 as a float and anything
		// else as a string.
		if (int.TryParse(w[2], out i))
			go.SendMessage(w[1], i);
		else if (bool.TryParse(w[2], out b))
			go.SendMessage(w[1], b);
		else if (float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			go.SendMessage(w[1], f);
		else
			go.SendMessage(w[1], w[2]);
	}

	// The live objects whose scripts have the method (animation events go to them).
	static List<GameObject> ObjectsWith(string method)
	{
		// SendMessage already reaches every script on an object, so Distinct stops an object with
		// two matching scripts from getting the message twice.
		return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Where(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Any(m => m.Name == method))
			.Select(b => b.gameObject).Distinct().ToList();
	}

	static void Report()
	{
		// logShown marks the lines already printed, so each log line appears once. A multi-line
		// entry is indented on every line.
		for (; logShown < Host.Log.Count; logShown++)
			output.WriteLine("  " + Host.Log[logShown].TrimEnd().Replace("\n", "\n  "));
		string state = "[" + Application.loadedLevelName + "]";
		if (GameManager.instance)
			state += " state=" + GameManager.instance.state;
		state += " timeScale=" + Time.timeScale.ToString(CultureInfo.InvariantCulture);
		if (NokiController.Instance)
			state += " noki=" + NokiController.Instance.transform.position + (NokiController.Instance.grounded ? " grounded" : " in air");
		if (RobotoActions.Instance)
			state += " roboto=" + RobotoActions.Instance.transform.position;
		state += " energy=" + EnergyManager.playerEnergy;
		MenuHandler menu = MenuHandler.instance;
		if (menu && menu.gameObject.activeInHierarchy && menu.GetComponent<Animator>().GetBool("Confirmation"))
			state += " confirm=\"" + menu.ConfirmationText.text + "\"";
		output.WriteLine(state);
	}

	static KeyCode Key(string name)
	{
		// Names are case-insensitive. A bad name throws ArgumentException, which Main reports.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static int Count(string[] w, int index, int fallback)
	{
		// A count of 0 or less steps no frames, and Frames then skips its extra step as well.
		return w.Length > index ? int.Parse(w[index]) : fallback;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
