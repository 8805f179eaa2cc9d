// Stand-in for the Unity engine (not rebuilt): the player loop and messages, scenes, Time, Input,
// Application, PlayerPrefs, Debug, Screen, Cursor - and Host, the one interface for the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The host's side: what Unity's player does around the scripts. Nothing in the game calls it.
	public static class Host
	{
		public const float FrameTime = 1f / 60f;
		public static string PrefsPath = "PlayerPrefs.txt";
		public static List<string> Log = new List<string>();
		public static List<string> OpenedUrls = new List<string>();
		public static bool Quitted;
		public static Vector3 mousePosition;

		public static void Reset()
		{
			foreach (GameObject go in Engine.all.ToArray()) Engine.Forget(go);
			foreach (GameObject go in Engine.assets) go.destroyed = true;
			Engine.all.Clear(); Engine.assets.Clear(); Engine.pendingWake.Clear(); Engine.doomed.Clear();
			Engine.invokes.Clear(); Engine.coroutines.Clear(); Engine.scenes.Clear(); Engine.touching.Clear();
			Engine.pendingScene = null; Engine.sceneName = null; Engine.sceneIndex = -1;
			Input.held.Clear(); Input.now.Clear(); Input.before.Clear(); Input.axes.Clear(); mousePosition = Vector3.zero;
			Time.time = Time.unscaledTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			Screen.width = 1280; Screen.height = 720; Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
			Physics2D.gravity = new Vector2(0, -9.81f);
			Random.InitState(1);
			Log.Clear(); OpenedUrls.Clear(); Quitted = false;
			PlayerPrefs.values = null;
		}

		public static void RegisterScene(string name, Action build) { Engine.scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void LoadScene(string name) { Application.LoadLevel(name); Engine.LoadPendingScene(); }
		public static GameObject Prefab(GameObject go) { Engine.MakeAsset(go); return go; }

		public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
		public static void SetButton(string name, bool down) { Set("button:" + name, down); }
		public static void SetMouseButton(int button, bool down) { Set("mouse:" + button, down); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		static void Set(string id, bool down) { if (down) Input.held.Add(id); else Input.held.Remove(id); }

		public static void StepSeconds(float seconds) { Step((int)Math.Ceiling(seconds / FrameTime - 1e-3)); }
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
			if (frames == 0) Engine.WakePending();
		}
	}

	internal static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		internal static List<GameObject> all = new List<GameObject>(), assets = new List<GameObject>(), pendingWake = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static string pendingScene, sceneName;
		internal static int sceneIndex = -1, scriptDepth;

		internal static List<GameObject> Live() { return all.Where(g => !g.destroyed).ToList(); }

		internal static void Register(GameObject go) { all.Add(go); }
		internal static void RegisterTree(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) all.Add(t.gameObject);
			WakeOrDefer(root);
		}
		internal static void ComponentAdded(Component c)
		{
			if (!c.gameObject.isAsset) WakeOrDefer(c.gameObject);
		}
		static void WakeOrDefer(GameObject go)
		{
			if (scriptDepth > 0) Wake(go);
			else if (!pendingWake.Contains(go)) pendingWake.Add(go);
		}
		internal static void WakePending()
		{
			GameObject[] list = pendingWake.ToArray();
			pendingWake.Clear();
			scriptDepth++;
			foreach (GameObject go in list) Wake(go);
			scriptDepth--;
		}
		// Awake (and play on awake) for every component of a live, active hierarchy not yet woken.
		static void Wake(GameObject go)
		{
			if (go.destroyed || go.isAsset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (c.destroyed || (mb != null && mb.awoken)) continue;
				if (mb == null) { if (!c.woken) { c.woken = true; c.OnWake(); } continue; }
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}
		internal static void ActiveChanged(GameObject go) { if (!go.isAsset) WakeOrDefer(go); }

		internal static void MakeAsset(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.isAsset = true;
				all.Remove(t.gameObject);
				pendingWake.Remove(t.gameObject);
			}
			assets.Add(go);
		}

		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Find(Type type, string name, int args)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, args), out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return methods[(type, name, args)] = found;
		}
		internal static bool HasMethod(MonoBehaviour mb, string name) { return Find(mb.GetType(), name, 0) != null || Find(mb.GetType(), name, 1) != null; }

		// Calls a message on a script the way Unity does: any visibility, an exception is logged and play goes on.
		internal static bool Call(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args == null ? 0 : args.Length);
			if (m == null && args != null) { m = Find(mb.GetType(), name, 0); args = null; }
			if (m == null) return false;
			scriptDepth++;
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + mb.GetType().Name + "." + name + "\n" + e.InnerException.StackTrace); }
			finally { scriptDepth--; }
			return true;
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && mb.enabled && !mb.destroyed && go.activeInHierarchy) yield return mb;
					}
		}
		static void Broadcast(string message)
		{
			Starts();   // objects made earlier in the frame start before their first update
			// one made active during the broadcast gets the message from the next one on, as in Unity
			foreach (MonoBehaviour mb in Running().ToArray())
				if (mb.isActiveAndEnabled && !mb.destroyed) Call(mb, message, null);
		}
		static void Starts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour mb in Running())
					if (!mb.started) { mb.started = true; any = true; Call(mb, "Start", null); }
			}
		}

		internal static void Frame()
		{
			WakePending();
			Input.NextFrame();
			Time.unscaledDeltaTime = Host.FrameTime;
			Time.unscaledTime += Host.FrameTime;
			Time.deltaTime = Host.FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			scriptDepth++;
			if (Time.timeScale > 0)
			{
				// FixedUpdate and the 2D physics step run exactly once per frame here, over the
				// frame's scaled delta of a sixtieth of a second, unlike Unity, which runs them
				// zero or more times per frame on the separate fixed timestep
				// (Time.fixedDeltaTime).
				Broadcast("FixedUpdate");
				Physics2D.Simulate(Time.deltaTime);
			}
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("LateUpdate");
			scriptDepth--;
			EndOfFrame();
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToArray())
			{
				if (!invokes.Remove(i) || i.owner.destroyed) continue;
				Call(i.owner, i.method, null);
			}
		}
		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
				if (co.resumeAt > Time.time || !coroutines.Contains(co)) continue;
				if (!Advance(co)) coroutines.Remove(co);
			}
		}
		internal static bool Advance(Coroutine co)
		{
			scriptDepth++;
			try
			{
				if (!co.routine.MoveNext()) return false;
				WaitForSeconds wait = co.routine.Current as WaitForSeconds;
				// Only WaitForSeconds delays a coroutine in this stub: any other yielded value,
				// such as WaitForEndOfFrame, WaitForFixedUpdate or another coroutine, resumes it
				// on the next frame, unlike Unity, which waits for each of those.
				co.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
				return true;
			}
			catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + " in a coroutine of " + co.owner.GetType().Name); return false; }
			finally { scriptDepth--; }
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		static void EndOfFrame()
		{
			foreach (var d in doomed.Where(d => d.Value <= Time.time).ToArray())
			{
				doomed.Remove(d);
				DestroyNow(d.Key);
			}
			LoadPendingScene();
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Dispose(c);
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) Dispose(c);
			go.destroyed = true;
			all.Remove(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}
		static void Dispose(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken) Call(mb, "OnDestroy", null);
			c.destroyed = true;
			invokes.RemoveAll(i => i.owner == (object)c);
			coroutines.RemoveAll(co => co.owner == (object)c);
		}
		// Reset: gone without messages.
		internal static void Forget(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		internal static void LoadPendingScene()
		{
			if (pendingScene == null) return;
			int index = scenes.FindIndex(s => s.Key == pendingScene);
			pendingScene = null;
			foreach (GameObject go in all.Where(g => g.transform.parent == null && !g.keptOnLoad).ToArray()) DestroyNow(go);
			doomed.RemoveAll(d => d.Key.destroyed);
			sceneName = scenes[index].Key;
			sceneIndex = index;
			scenes[index].Value();
			WakePending();
		}
	}

	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime, time, unscaledTime, timeScale = 1;
		public static int frameCount;
		/// <summary>
		/// This is the plain deltaTime in this stub, unlike Unity, which smooths it over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
	}

	public static class Input
	{
		internal static HashSet<string> held = new HashSet<string>(), now = new HashSet<string>(), before = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static void NextFrame()
		{
			before = now;
			now = new HashSet<string>(held);
		}
		static bool Down(string id) { return now.Contains(id) && !before.Contains(id); }
		static bool Up(string id) { return !now.Contains(id) && before.Contains(id); }

		public static bool GetKey(KeyCode key) { return now.Contains("key:" + key); }
		public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
		/// <summary>
		/// A button name never set gives false here, unlike Unity, which throws an
		/// ArgumentException for a name not set up in the input manager.
		/// </summary>
		public static bool GetButton(string name) { return now.Contains("button:" + name); }
		public static bool GetButtonDown(string name) { return Down("button:" + name); }
		public static bool GetButtonUp(string name) { return Up("button:" + name); }
		public static bool GetMouseButton(int button) { return now.Contains("mouse:" + button); }
		public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }
		public static bool GetMouseButtonUp(int button) { return Up("mouse:" + button); }
		/// <summary>
		/// The value set by the host comes back as it is, and an unknown axis gives 0, unlike
		/// Unity, which smooths keyboard axes and throws for an axis not set up in the input
		/// manager.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		public static bool anyKeyDown { get { return now.Any(id => !before.Contains(id)); } }
	}

	public static class Application
	{
		/// <summary>
		/// These two are fixed values here, unlike Unity, where they report whether the game runs
		/// in the editor and whether it is in play mode.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get { return Engine.sceneName; } }
		public static int loadedLevel { get { return Engine.sceneIndex; } }
		public static void LoadLevel(string name)
		{
			if (Engine.scenes.Exists(s => s.Key == name)) Engine.pendingScene = name;
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}
		public static void LoadLevel(int index)
		{
			if (index >= 0 && index < Engine.scenes.Count) Engine.pendingScene = Engine.scenes[index].Key;
			else Debug.LogError("Scene with build index " + index + " couldn't be loaded.");
		}
		/// <summary>
		/// Only a flag is set and a line logged here, unlike Unity, which closes the running
		/// player.
		/// </summary>
		public static void Quit() { Host.Quitted = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// The address is only recorded and logged here, unlike Unity, which opens it in the system
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
	}

	// Kept in a plain file (Host.PrefsPath): one "key<TAB>type<TAB>value" line each.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values;
		static Dictionary<string, object> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (File.Exists(Host.PrefsPath))
				foreach (string line in File.ReadAllLines(Host.PrefsPath))
				{
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string v = p[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
					values[p[0]] = p[1] == "i" ? (object)int.Parse(v) : p[1] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
				}
			return values;
		}
		/// <summary>
		/// Every set rewrites the whole file at once here, unlike Unity, which keeps changes in
		/// memory until PlayerPrefs.Save or a normal quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values()[key] = value;
			File.WriteAllLines(Host.PrefsPath, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
				Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t")));
		}
		static T Get<T>(string key, T fallback) { object v; return Values().TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
	}

	public static class Debug
	{
		static void Write(string line) { Host.Log.Add(line); Console.WriteLine(line); }
		public static void Log(object message) { Write(Convert.ToString(message)); }
		/// <summary>
		/// The context object is ignored here, unlike Unity, which uses it to point at that object
		/// in the editor.
		/// </summary>
		public static void LogWarning(object message, Object context = null) { Write("WARNING: " + message); }
		public static void LogError(object message) { Write("ERROR: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { Gizmos.lines.Add(new KeyValuePair<Vector3, Vector3>(start, end)); }
	}

	// Scene-view drawing: kept as a list of what was asked for.
	public static class Gizmos
	{
		internal static List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { lines.Add(new KeyValuePair<Vector3, Vector3>(center, center + Vector3.right * radius)); }
		public static void DrawCube(Vector3 center, Vector3 size) { lines.Add(new KeyValuePair<Vector3, Vector3>(center - size / 2, center + size / 2)); }
	}

	public static class Screen
	{
		/// <summary>
		/// These stay at whatever the host sets, unlike Unity, which reports the real window size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}
}
