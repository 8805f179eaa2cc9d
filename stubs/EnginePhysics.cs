// Stand-in for the Unity engine (not rebuilt): plain 2D physics - box colliders, casts, layer masks,
// Rigidbody2D with gravity and solid-collider stops (a 0.01 contact gap; kinematic bodies stay put), trigger messages each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static Dictionary<string, int> projectLayers = new Dictionary<string, int>();
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		// Unity's built-in names; any other name gets the next free layer from 8 on (the project's layer settings).
		public static int NameToLayer(string name)
		{
			int i = Array.IndexOf(builtIn, name);
			if (i >= 0 && name != "") return i;
			// An unknown name never yields -1 here as it does in Unity: it is given a layer, so a
			// misspelt name still produces a mask bit.
			if (!projectLayers.TryGetValue(name, out i)) projectLayers[name] = i = 8 + projectLayers.Count;
			return i;
		}
		public static int GetMask(params string[] names) { return names.Aggregate(0, (m, n) => m | 1 << NameToLayer(n)); }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public abstract Bounds bounds { get; }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// The box keeps its axes aligned to the world, with only offset and scale
				// following the transform, whereas Unity's BoxCollider2D turns with the
				// transform's rotation.
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale = 1, mass = 1;
		Vector2 force;
		public void AddForce(Vector2 f) { if (!isKinematic) force += f; }

		internal void Move(float dt)
		{
			if (!isKinematic) velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
			force = Vector2.zero;
			// Unlike Unity, where a kinematic body still moves by its velocity, a velocity set on
			// a kinematic body here is kept but never applied.
			if (isKinematic) return;   // moved by scripts and animation only
			if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
			foreach (Collider2D own in GetComponents<Collider2D>())
			{
				if (own.isTrigger || !own.enabled) continue;
				foreach (Collider2D other in Physics2D.Colliders())
				{
					if (other.isTrigger || other.attachedRigidbody == this) continue;
					Bounds a = own.bounds, b = other.bounds;
					float ox = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x), oy = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
					if (ox <= Physics2D.Skin || oy <= Physics2D.Skin) continue;
					if (ox < oy)
					{
						transform.position += Vector3.right * (a.center.x < b.center.x ? -ox - Physics2D.ContactGap : ox + Physics2D.ContactGap);
						velocity.x = 0;
					}
					else
					{
						transform.position += Vector3.up * (a.center.y < b.center.y ? -oy - Physics2D.ContactGap : oy + Physics2D.ContactGap);
						velocity.y = 0;
					}
				}
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		internal const float Skin = 1e-3f;
		internal const float ContactGap = 0.01f;   // left between a stopped body and what stopped it, as Unity's default contact offset
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity = new Vector2(0, -9.81f);

		internal static IEnumerable<Collider2D> Colliders()
		{
			foreach (GameObject go in Engine.all.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is Collider2D && !c.destroyed && ((Collider2D)c).enabled) yield return (Collider2D)c;
		}

		// Overlap is strict: boxes that only touch do not overlap.
		static bool Overlap(Bounds a, Bounds b)
		{
			return Math.Min(a.max.x - b.min.x, b.max.x - a.min.x) > Skin && Math.Min(a.max.y - b.min.y, b.max.y - a.min.y) > Skin;
		}

		// Entry distance of a ray into the inside of a box grown by half a size, or -1.
		static float Enter(Bounds box, Vector2 half, Vector2 origin, Vector2 dir, float distance)
		{
			float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
			float[] o = { origin.x, origin.y }, d = { dir.x, dir.y };
			float[] lo = { box.min.x - half.x + Skin, box.min.y - half.y + Skin }, hi = { box.max.x + half.x - Skin, box.max.y + half.y - Skin };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f)
				{
					if (o[i] <= lo[i] || o[i] >= hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tIn = Math.Max(tIn, Math.Min(t1, t2));
				tOut = Math.Min(tOut, Math.Max(t1, t2));
			}
			if (tIn >= tOut || tOut <= 0 || tIn > distance) return -1;
			return Math.Max(tIn, 0);
		}

		static RaycastHit2D[] Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				float t = Enter(c.bounds, half, origin, dir, distance);
				if (t >= 0) hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, Vector2.zero, direction, distance, layerMask);
		}
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// The angle argument is ignored, so the box is always cast unrotated, unlike Unity,
			// which turns it by angle degrees.
			return Cast(origin, size / 2, direction, distance, layerMask).FirstOrDefault();
		}
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y)), max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			Bounds area = new Bounds((min + max) / 2, max - min);
			return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(area, c.bounds)).ToArray();
		}

		// One fixed step: bodies move, then trigger Enter/Stay/Exit go to both sides.
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Engine.all.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Rigidbody2D rb in go.GetComponents<Rigidbody2D>()) rb.Move(dt);

			Collider2D[] cs = Colliders().ToArray();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					Collider2D a = cs[i], b = cs[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Overlap(a.bounds, b.bounds)) now.Add((a, b));
				}
			foreach (var pair in now.ToArray())
			{
				bool stay = Engine.touching.Contains(pair) || Engine.touching.Contains((pair.Item2, pair.Item1));
				Send(pair, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			foreach (var pair in Engine.touching.ToArray())
				if (!now.Contains(pair) && !now.Contains((pair.Item2, pair.Item1))) Send(pair, "OnTriggerExit2D");
			Engine.touching = now;
		}
		static void Send((Collider2D, Collider2D) pair, string message)
		{
			Deliver(pair.Item1, pair.Item2, message);
			Deliver(pair.Item2, pair.Item1, message);
		}
		static void Deliver(Collider2D to, Collider2D other, string message)
		{
			if (to.destroyed || !to.gameObject.activeInHierarchy) return;
			foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>())
				if (mb.awoken && !mb.destroyed) Engine.Call(mb, message, new object[] { other });
		}
	}
}
