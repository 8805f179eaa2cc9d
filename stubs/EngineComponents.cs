// Stand-in for the Unity engine (not rebuilt): Animator (parameters and current state, no state machine),
// audio, renderers and their assets (state only), particles, Camera; and the UI controls (UnityEngine.UI).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	public class Animator : Behaviour
	{
		static Dictionary<int, string> hashes = new Dictionary<int, string>();
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] string state = "";
		public float speed = 1;
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool isInPlayback;

		/// <summary>
		/// Uses string.GetHashCode, so ids differ from Unity's hashes and can change between runs;
		/// it also records each name so the int overloads can find it again.
		/// </summary>
		public static int StringToHash(string name) { int h = name.GetHashCode(); hashes[h] = name; return h; }
		static string Name(int id) { string n; return hashes.TryGetValue(id, out n) ? n : id.ToString(); }
		T Get<T>(string name) { object v; return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetBool(int id, bool value) { SetBool(Name(id), value); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		// A trigger stays set: there is no state machine to consume it.
		public void SetTrigger(string name) { parameters[name] = true; }
		/// <summary>
		/// Only the name is recorded: layer and normalizedTime are ignored and no clip is sampled,
		/// whereas Unity enters the state and animates it.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
		public void StopPlayback() { isInPlayback = false; }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute, loop, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;
		// Audio runs on real time: a clip ends after its length unless it loops.
		public bool isPlaying { get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); } }
		public void Play() { playing = true; startedAt = Time.unscaledTime; }
		public void Stop() { playing = false; }
		internal override void OnWake() { if (playOnAwake && enabled) Play(); }
	}

	public class AudioListener : Behaviour { }

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1), mainTextureOffset;
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[NonSerialized] Material instance;
		// Like Unity: the first use of .material gives this renderer its own.
		public Material material { get { return instance ?? (instance = new Material()); } }
		// Art is blank: a renderer covers its object's collider, or just its position.
		public Bounds bounds
		{
			get
			{
				Collider2D c = GetComponent<Collider2D>();
				return c != null ? c.bounds : new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 360;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.all)
					if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera cam = go.GetComponent<Camera>();
						if (cam != null && cam.enabled) return cam;
					}
				return null;
			}
		}

		// Orthographic: screen pixels around the screen's centre, scaled to the view height.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Ignores the camera's rotation and viewport rect, which Unity's conversion takes into
			// account; for an unrotated camera z works as in Unity, as the distance in front of
			// it.
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 pos = transform.position;
			return new Vector3(pos.x + (p.x - Screen.width / 2f) * unit, pos.y + (p.y - Screen.height / 2f) * unit, pos.z + p.z);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		public float value;
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}
}

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		// Anchored at the parent's pivot, pivot in the middle.
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
