// Stand-in for the Unity engine's physics, as geometry without simulation: box and sphere colliders
// placed by their transforms, Raycast, OverlapSphere, the trigger messages (OnTriggerEnter/Exit) sent
// after LateUpdate, Rigidbody holding its values (forces change the velocity, nothing moves or falls),
// and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// The world-space shape; a plain Collider has none.
		internal virtual bool Shape(out Physics.Solid s) { s = default(Physics.Solid); return false; }

		internal bool Live { get { return !destroyed && gameObject.activeInHierarchy && !gameObject.inAsset; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool Shape(out Physics.Solid s)
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 sc = t.lossyScale;
			s = new Physics.Solid
			{
				box = true,
				c = t.TransformPoint(center),
				ax = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward },
				h = new[] { Math.Abs(size.x * sc.x) / 2f, Math.Abs(size.y * sc.y) / 2f, Math.Abs(size.z * sc.z) / 2f }
			};
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override bool Shape(out Physics.Solid s)
		{
			Vector3 sc = transform.lossyScale;
			s = new Physics.Solid
			{
				c = transform.TransformPoint(center),
				r = radius * Math.Max(Math.Abs(sc.x), Math.Max(Math.Abs(sc.y), Math.Abs(sc.z)))
			};
			return true;
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	// Holds its values; the forces change velocity or angularVelocity as one physics step would.
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public float maxAngularVelocity { get; set; } = 7f;
		public RigidbodyConstraints constraints { get; set; }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				case ForceMode.VelocityChange: return f;
				default: return f * (Time.fixedDeltaTime / mass);
			}
		}

		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode); }
		/// <summary>
		/// angularVelocity is never clamped to maxAngularVelocity here. Unity limits it to that
		/// value during the physics simulation.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		// Pushes away from the position, weaker with distance, nothing beyond the radius (0: no limit).
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			// upwardsModifier is ignored here. Unity uses it to move the explosion's apparent
			// position downwards, which gives the push an upward lift.
			Vector3 d = position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = dist > 0f ? d / dist : Vector3.up;
			AddForce(dir * (explosionForce * k), mode);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	// Layers of the project: 0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI, 8 Player.
	public struct LayerMask
	{
		int m_Mask;

		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player" };

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		// A world-space box (centre, unit axes, half extents) or sphere (centre, radius).
		internal struct Solid
		{
			public bool box;
			public Vector3 c;
			public Vector3[] ax;
			public float[] h;
			public float r;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// The nearest non-trigger collider on the mask's layers that the ray enters within maxDistance
		// (a collider around the origin is not hit, as in Unity).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = ray.direction.normalized;
			if (d.sqrMagnitude == 0f) return false;
			float best = maxDistance;
			bool found = false;
			foreach (Collider col in EngineHost.colliders)
			{
				Solid s;
				// Triggers are always skipped here. Unity's raycasts hit triggers by default,
				// unless Queries Hit Triggers is turned off in the physics settings.
				if (col.isTrigger || !col.Live || (layerMask & (1 << col.gameObject.layer)) == 0 || !col.Shape(out s)) continue;
				float t; Vector3 n;
				if (!(s.box ? RayBox(ray.origin, d, s, out t, out n) : RaySphere(ray.origin, d, s, out t, out n)) || t > best) continue;
				best = t;
				found = true;
				hitInfo = new RaycastHit { point = ray.origin + d * t, normal = n, distance = t, collider = col };
			}
			return found;
		}

		// Every live collider (triggers too) that touches the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var ball = new Solid { c = position, r = radius };
			var res = new List<Collider>();
			foreach (Collider col in EngineHost.colliders)
			{
				Solid s;
				if (col.Live && (layerMask & (1 << col.gameObject.layer)) != 0 && col.Shape(out s) && Touch(ball, s)) res.Add(col);
			}
			return res.ToArray();
		}

		static bool RayBox(Vector3 o, Vector3 d, Solid s, out float dist, out Vector3 normal)
		{
			dist = 0f; normal = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 p = o - s.c;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(s.ax[i], p), f = Vector3.Dot(s.ax[i], d);
				if (Math.Abs(f) < 1e-7f)
				{
					if (Math.Abs(e) > s.h[i]) return false;
					continue;
				}
				float t1 = (-e - s.h[i]) / f, t2 = (-e + s.h[i]) / f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; normal = f > 0f ? -s.ax[i] : s.ax[i]; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return tmin >= 0f;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Solid s, out float dist, out Vector3 normal)
		{
			dist = 0f; normal = Vector3.zero;
			Vector3 m = o - s.c;
			float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - s.r * s.r;
			if (c <= 0f || b > 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			dist = -b - (float)Math.Sqrt(disc);
			normal = (o + d * dist - s.c).normalized;
			return true;
		}

		// Whether two solids touch (separating axes for two boxes).
		static bool Touch(Solid a, Solid b)
		{
			if (!a.box && !b.box) return (a.c - b.c).magnitude <= a.r + b.r;
			if (!a.box || !b.box)
			{
				Solid box = a.box ? a : b, ball = a.box ? b : a;
				Vector3 p = ball.c - box.c, q = box.c;
				for (int i = 0; i < 3; i++)
					q += box.ax[i] * Math.Max(-box.h[i], Math.Min(box.h[i], Vector3.Dot(p, box.ax[i])));
				return (ball.c - q).magnitude <= ball.r;
			}
			var axes = new List<Vector3>(a.ax);
			axes.AddRange(b.ax);
			foreach (Vector3 u in a.ax)
				foreach (Vector3 v in b.ax)
				{
					Vector3 x = Vector3.Cross(u, v);
					if (x.sqrMagnitude > 1e-8f) axes.Add(x.normalized);
				}
			Vector3 between = b.c - a.c;
			foreach (Vector3 l in axes)
				if (Math.Abs(Vector3.Dot(between, l)) > Extent(a, l) + Extent(b, l)) return false;
			return true;
		}

		static float Extent(Solid s, Vector3 l)
		{
			float e = 0f;
			for (int i = 0; i < 3; i++) e += Math.Abs(Vector3.Dot(s.ax[i], l)) * s.h[i];
			return e;
		}

		// ---- trigger messages ----

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching = new HashSet<(Collider, Collider)>(); }

		// Each pair of a trigger and another collider (on different roots, both live) that began touching
		// since the last frame gets OnTriggerEnter, one that stopped gets OnTriggerExit: each side hears
		// of the other, on its own GameObject and its Rigidbody's.
		internal static void SendTriggers()
		{
			var now = new HashSet<(Collider, Collider)>();
			var live = new List<KeyValuePair<Collider, Solid>>();
			foreach (Collider c in EngineHost.colliders)
			{
				Solid s;
				if (c.Live && c.Shape(out s)) live.Add(new KeyValuePair<Collider, Solid>(c, s));
			}
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i].Key, b = live[j].Key;
					// No Rigidbody is needed on either collider here. In Unity, trigger messages
					// are sent only when at least one of the two colliders has a Rigidbody
					// attached, kinematic or not.
					if ((a.isTrigger || b.isTrigger) && a.transform.root != b.transform.root && Touch(live[i].Value, live[j].Value))
						now.Add((a, b));
				}
			foreach ((Collider, Collider) p in now)
				if (!touching.Contains(p)) Tell(p.Item1, p.Item2, "OnTriggerEnter");
			foreach ((Collider, Collider) p in touching)
				if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Tell(p.Item1, p.Item2, "OnTriggerExit");
			touching = now;
		}

		static void Tell(Collider a, Collider b, string message)
		{
			Send(a, b, message);
			Send(b, a, message);
		}

		static void Send(Collider to, Collider other, string message)
		{
			if (to.destroyed) return;
			GameObject own = to.gameObject;
			Rigidbody rb = to.attachedRigidbody;
			foreach (GameObject go in rb == null || rb.gameObject == own ? new[] { own } : new[] { own, rb.gameObject })
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed) EngineHost.Call(c, message, other);
		}
	}
}
