// Stands in for the Unity engine: 2D colliders, overlap messages and raycasts. Solid colliders without a body keep
// bodies out; no forces, no velocities, no body against body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
		}
		public Bounds bounds
		{
			get
			{
				var (min, max) = Shape().Box();
				return new Bounds(new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0f));
			}
		}

		// World shape: a convex polygon (box) or a circle.
		internal virtual Physics2D.WorldShape Shape() => new Physics2D.WorldShape { center = transform.position };
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Physics2D.WorldShape Shape()
		{
			Vector2 h = size / 2f, o = offset;
			var t = transform;
			return new Physics2D.WorldShape { center = t.TransformPoint(o), poly = new Vector2[] {
				t.TransformPoint(o + new Vector2(-h.x, -h.y)), t.TransformPoint(o + new Vector2(h.x, -h.y)),
				t.TransformPoint(o + new Vector2(h.x, h.y)), t.TransformPoint(o + new Vector2(-h.x, h.y)) } };
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Physics2D.WorldShape Shape()
		{
			var s = transform.lossyScale;
			return new Physics2D.WorldShape { center = transform.TransformPoint(offset), radius = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) };
		}
	}

	// A body: the physics step keeps its solid colliders out of the solid colliders without one. Nothing else moves it.
	public class Rigidbody2D : Component
	{
		/// <summary>
		/// Stored only: nothing in this stub reads gravityScale or freezeRotation, so a body never
		/// falls or turns, unlike Unity, where a dynamic Rigidbody2D is pulled down by gravity
		/// scaled by this value.
		/// </summary>
		public float gravityScale = 1f;
		public bool freezeRotation;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit2D
	{
		/// <summary>
		/// Only the collider is filled in this stub; Unity's hit also carries the point, normal,
		/// distance and fraction of the hit.
		/// </summary>
		public Collider2D collider { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		static List<(Collider2D a, Collider2D b, bool trigger)> contacts = new List<(Collider2D, Collider2D, bool)>();

		// The layer matrix is a project setting: it survives EngineHost.Start.
		internal static void Reset() { ignored.Clear(); contacts.Clear(); }

		public static void IgnoreCollision(Collider2D a, Collider2D b) { ignored.Add((a, b)); ignored.Add((b, a)); }
		public static void IgnoreLayerCollision(int l1, int l2) { ignoredLayers.Add((l1, l2)); ignoredLayers.Add((l2, l1)); }

		static IEnumerable<Collider2D> Live() => EngineHost.colliders.Where(c => Object.Alive(c) && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.isPrefab);

		// One physics step: trigger messages where one of the pair is a trigger, collision messages otherwise (a Rigidbody2D is needed).
		internal static void Step()
		{
			var live = Live().ToArray();
			var shapes = live.Select(c => c.Shape()).ToArray();
			var boxes = shapes.Select(s => s.Box()).ToArray();
			var bodies = live.Select(c => c.attachedRigidbody).ToArray();
			var now = new List<(Collider2D a, Collider2D b, bool trigger)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
				{
					Collider2D a = live[i], b = live[j];
					if (bodies[i] != null && bodies[i] == bodies[j]) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					// Trigger pairs are kept even when neither collider has a body, unlike Unity,
					// where two colliders with no Rigidbody2D between them send no trigger
					// messages.
					if (!trigger && bodies[i] == null && bodies[j] == null) continue;
					if (ignored.Contains((a, b)) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
					if (boxes[i].min.x > boxes[j].max.x || boxes[j].min.x > boxes[i].max.x || boxes[i].min.y > boxes[j].max.y || boxes[j].min.y > boxes[i].max.y) continue;
					if (WorldShape.Overlap(shapes[i], shapes[j])) now.Add((a, b, trigger));
				}
			// A body's solid collider is moved out of a solid collider without a body, the shortest way; the pair was
			// found touching first, so its collision messages still come.
			foreach (var (a, b, trigger) in now)
			{
				if (trigger || (a.attachedRigidbody == null) == (b.attachedRigidbody == null)) continue;
				Collider2D body = a.attachedRigidbody != null ? a : b, solid = body == a ? b : a;
				body.attachedRigidbody.transform.position += (Vector3)WorldShape.Out(body.Shape(), solid.Shape());
			}
			var before = new HashSet<(Collider2D, Collider2D, bool)>(contacts);
			var after = new HashSet<(Collider2D, Collider2D, bool)>(now);
			var old = contacts;
			contacts = now;
			foreach (var c in now) if (!before.Contains(c)) Deliver(c, c.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
			foreach (var c in now) Deliver(c, c.trigger ? "OnTriggerStay2D" : "OnCollisionStay2D");
			foreach (var c in old) if (!after.Contains(c)) Deliver(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
		}

		static void Deliver((Collider2D a, Collider2D b, bool trigger) c, string message)
		{
			Send(c.a, c.b, c.trigger, message);
			Send(c.b, c.a, c.trigger, message);
		}

		// Sent to every MonoBehaviour on the collider's own object, disabled ones too, as the engine does.
		static void Send(Collider2D self, Collider2D other, bool trigger, string message)
		{
			if (!Object.Alive(self) || ReferenceEquals(other.gameObject, null)) return;
			object arg = trigger ? other : (object)new Collision2D { collider = other };
			foreach (var comp in self.gameObject.components.ToArray())
				if (comp is MonoBehaviour && Object.Alive(comp)) EngineHost.Send(comp, message, arg);
		}

		// The nearest collider on the layers of the mask that the segment meets (triggers too; one the origin is in at 0).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var dir = direction.normalized;
			var hit = new RaycastHit2D();
			if (dir == Vector2.zero) return hit;
			float best = float.MaxValue;
			foreach (var c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var t = c.Shape().Ray(origin, dir, distance);
				if (t != null && t < best) { best = t.Value; hit.collider = c; }
			}
			return hit;
		}

		internal struct WorldShape
		{
			public Vector2 center;
			public float radius;
			public Vector2[] poly;

			public (Vector2 min, Vector2 max) Box()
			{
				if (poly == null) return (center - Vector2.one * radius, center + Vector2.one * radius);
				Vector2 min = poly[0], max = poly[0];
				foreach (var p in poly) { min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
				return (min, max);
			}

			public bool Contains(Vector2 p)
			{
				if (poly == null) return (p - center).sqrMagnitude <= radius * radius;
				bool pos = false, neg = false;
				for (int i = 0; i < poly.Length; i++)
				{
					var a = poly[i]; var b = poly[(i + 1) % poly.Length];
					float cr = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
					if (cr > 0) pos = true; else if (cr < 0) neg = true;
				}
				return !(pos && neg);
			}

			const float Skin = 1e-5f;
			public static bool Overlap(WorldShape s, WorldShape o)
			{
				if (s.poly == null && o.poly == null) { float r = s.radius + o.radius - Skin; return r > 0 && (s.center - o.center).sqrMagnitude < r * r; }
				if (s.poly == null) return Overlap(o, s);
				if (o.poly == null)
				{
					if (s.Contains(o.center)) return true;
					for (int i = 0; i < s.poly.Length; i++)
						if ((Closest(s.poly[i], s.poly[(i + 1) % s.poly.Length], o.center) - o.center).sqrMagnitude < (o.radius - Skin) * (o.radius - Skin)) return true;
					return false;
				}
				return !Separated(s.poly, o.poly) && !Separated(o.poly, s.poly);
			}

			// How far a circle must move to leave a convex polygon, the shortest way (the scenes' bodies and solids).
			public static Vector2 Out(WorldShape s, WorldShape o)
			{
				// A box-shaped body, or a circle-shaped solid, gets no push, so such a body stays
				// inside the solid; Unity separates colliders of any shape pair.
				if (s.poly != null || o.poly == null) return Vector2.zero;
				Vector2 c = s.center, push = Vector2.zero;
				bool inside = o.Contains(c);
				float best = float.MaxValue;
				for (int i = 0; i < o.poly.Length; i++)
				{
					Vector2 a = o.poly[i], b = o.poly[(i + 1) % o.poly.Length], q = Closest(a, b, c);
					if (inside)
					{
						var n = new Vector2(a.y - b.y, b.x - a.x).normalized;
						if (Vector2.Dot(n, a - o.center) < 0) n = -n;
						float depth = Vector2.Dot(a - c, n) + s.radius;
						if (depth < best) { best = depth; push = n * depth; }
					}
					else if ((c - q).sqrMagnitude < best) { best = (c - q).sqrMagnitude; push = (c - q).normalized * (s.radius - (c - q).magnitude); }
				}
				return push;
			}

			static bool Separated(Vector2[] p, Vector2[] q)
			{
				for (int i = 0; i < p.Length; i++)
				{
					var e = p[(i + 1) % p.Length] - p[i];
					var n = new Vector2(-e.y, e.x).normalized;
					if (n == Vector2.zero) continue;
					float pmin = float.MaxValue, pmax = float.MinValue, qmin = float.MaxValue, qmax = float.MinValue;
					foreach (var v in p) { float d = Vector2.Dot(n, v); pmin = Math.Min(pmin, d); pmax = Math.Max(pmax, d); }
					foreach (var v in q) { float d = Vector2.Dot(n, v); qmin = Math.Min(qmin, d); qmax = Math.Max(qmax, d); }
					if (pmax <= qmin + Skin || qmax <= pmin + Skin) return true;
				}
				return false;
			}

			static Vector2 Closest(Vector2 a, Vector2 b, Vector2 p)
			{
				var ab = b - a; float l = ab.sqrMagnitude;
				return l == 0 ? a : a + ab * Mathf.Clamp01(Vector2.Dot(p - a, ab) / l);
			}

			// Distance along the unit direction d from o to the shape (0 when o is inside), or null.
			public float? Ray(Vector2 o, Vector2 d, float max)
			{
				if (Contains(o)) return 0f;
				float? best = null;
				if (poly == null)
				{
					var m = o - center; float b = Vector2.Dot(m, d), c = m.sqrMagnitude - radius * radius, disc = b * b - c;
					if (c > 0 && b > 0 || disc < 0) return null;
					float t = -b - Mathf.Sqrt(disc);
					return t <= max ? t : (float?)null;
				}
				for (int i = 0; i < poly.Length; i++)
				{
					Vector2 a = poly[i], e = poly[(i + 1) % poly.Length] - a;
					float den = d.x * e.y - d.y * e.x;
					if (Math.Abs(den) < 1e-9f) continue;
					var w = a - o;
					float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
					if (t >= 0 && t <= max && u >= 0 && u <= 1 && (best == null || t < best)) best = t;
				}
				return best;
			}
		}
	}
}
