// Stand-in for the Unity engine: Physics (ray casts against box/sphere colliders and trigger/collision enter messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		internal struct Shape
		{
			public Vector3 c, ax, ay, az, e;
			public float r;
			public bool sphere;
			public Vector3 half { get { return sphere ? new Vector3(r, r, r) : new Vector3(ext(ax.x, ay.x, az.x), ext(ax.y, ay.y, az.y), ext(ax.z, ay.z, az.z)); } }
			float ext(float a, float b, float d) { return Math.Abs(a) * e.x + Math.Abs(b) * e.y + Math.Abs(d) * e.z; }
			public Vector3 axis(int i) { return i == 0 ? ax : i == 1 ? ay : az; }
		}

		class Entry
		{
			public Collider c;
			public Rigidbody rb;
			public Shape s;
			public Vector3 min, max;
		}

		class PairEq : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) a, (Collider, Collider) b)
			{
				return (ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2)) || (ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1));
			}
			public int GetHashCode((Collider, Collider) a) { return RuntimeHelpers.GetHashCode(a.Item1) ^ RuntimeHelpers.GetHashCode(a.Item2); }
		}

		static HashSet<(Collider, Collider)> _overlaps = new HashSet<(Collider, Collider)>(new PairEq());

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
			{
				if (!found || h.distance < hitInfo.distance) hitInfo = h;
				found = true;
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 o = ray.origin, d = ray.direction.normalized;
			foreach (Collider c in colliders(layerMask))
			{
				float t;
				Vector3 n;
				if (rayShape(c.shape(), o, d, out t, out n) && t <= maxDistance)
				{
					hits.Add(new RaycastHit { point = o + d * t, normal = n, distance = t, collider = c });
				}
			}
			return hits.ToArray();
		}

		/// <summary>
		/// Only enter messages come from here: a pair that keeps overlapping or comes apart sends
		/// nothing, whereas Unity also sends OnTriggerStay, OnTriggerExit, OnCollisionStay and
		/// OnCollisionExit.
		/// </summary>
		internal static void internalStep()
		{
			int ui = LayerMask.NameToLayer("MGUI"), uiMask = LayerMask.NameToLayer("MGUIMask");
			List<Entry> es = new List<Entry>();
			foreach (Collider c in colliders(~0))
			{
				int l = c.gameObject.layer;
				Rigidbody rb = c.attachedRigidbody;
				if (l == ui || l == uiMask || (rb != null && !rb.detectCollisions)) continue;
				Shape s = c.shape();
				Vector3 h = s.half;
				es.Add(new Entry { c = c, rb = rb, s = s, min = s.c - h, max = s.c + h });
			}
			es.Sort((a, b) => a.min.x.CompareTo(b.min.x));
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairEq());
			List<(Entry, Entry)> fresh = new List<(Entry, Entry)>();
			for (int i = 0; i < es.Count; i++)
			{
				Entry a = es[i];
				for (int j = i + 1; j < es.Count && es[j].min.x <= a.max.x; j++)
				{
					Entry b = es[j];
					if ((a.rb == null && b.rb == null) || ReferenceEquals(a.rb, b.rb) || ReferenceEquals(a.c.gameObject, b.c.gameObject)) continue;
					if (a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z || !overlap(a.s, b.s)) continue;
					now.Add((a.c, b.c));
					if (!_overlaps.Contains((a.c, b.c))) fresh.Add((a, b));
				}
			}
			_overlaps = now;
			foreach ((Entry a, Entry b) in fresh)
			{
				bool trigger = a.c.isTrigger || b.c.isTrigger;
				// The single contact point is the middle of the overlap of the two world boxes,
				// and send takes the normal along the line between the two centres, rather than
				// the true surface contacts Unity reports.
				Vector3 p = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
				send(a, b, trigger, p);
				send(b, a, trigger, p);
			}
		}

		static void send(Entry self, Entry other, bool trigger, Vector3 p)
		{
			string method = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
			object arg = other.c;
			if (!trigger)
			{
				Vector3 n = (self.s.c - other.s.c).normalized;
				if (n.sqrMagnitude < 0.5f) n = Vector3.up;
				arg = new Collision(other.c, new ContactPoint(p, n, self.c, other.c));
			}
			GameObject go = self.c.gameObject;
			go.sendMessageInternal(method, arg);
			if (self.rb != null && !ReferenceEquals(self.rb.gameObject, go)) self.rb.gameObject.sendMessageInternal(method, arg);
		}

		static List<Collider> colliders(int mask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in GameObject.liveObjects)
			{
				if (go == null || ((1 << go.layer) & mask) == 0 || !go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (c.enabled) list.Add(c);
				}
			}
			return list;
		}

		static bool rayShape(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			t = 0;
			n = Vector3.zero;
			Vector3 p = o - s.c;
			if (s.sphere)
			{
				float b = Vector3.Dot(p, d), c = Vector3.Dot(p, p) - s.r * s.r, disc = b * b - c;
				if (c < 0 || b > 0 || disc < 0) return false;
				t = -b - (float)Math.Sqrt(disc);
				n = (p + d * t).normalized;
				return true;
			}
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = s.axis(i);
				float e = i == 0 ? s.e.x : i == 1 ? s.e.y : s.e.z, po = Vector3.Dot(p, a), dd = Vector3.Dot(d, a);
				if (Math.Abs(po) >= e) inside = false;
				if (Math.Abs(dd) < 1e-9f)
				{
					if (Math.Abs(po) > e) return false;
					continue;
				}
				float t1 = (-e - po) / dd, t2 = (e - po) / dd;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tNear)
				{
					tNear = t1;
					n = dd > 0 ? -a : a;
				}
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (inside || tNear < 0) return false;
			t = tNear;
			return true;
		}

		static bool overlap(Shape a, Shape b)
		{
			if (a.sphere && b.sphere) return (a.c - b.c).magnitude <= a.r + b.r;
			if (a.sphere || b.sphere)
			{
				Shape sp = a.sphere ? a : b, bx = a.sphere ? b : a;
				Vector3 p = sp.c - bx.c, q = bx.c;
				for (int i = 0; i < 3; i++)
				{
					float e = i == 0 ? bx.e.x : i == 1 ? bx.e.y : bx.e.z;
					q = q + bx.axis(i) * Math.Clamp(Vector3.Dot(p, bx.axis(i)), -e, e);
				}
				return (sp.c - q).magnitude <= sp.r;
			}
			float[] ea = { a.e.x, a.e.y, a.e.z }, eb = { b.e.x, b.e.y, b.e.z }, t = new float[3];
			float[,] R = new float[3, 3], AR = new float[3, 3];
			Vector3 d = b.c - a.c;
			for (int i = 0; i < 3; i++)
			{
				t[i] = Vector3.Dot(d, a.axis(i));
				for (int j = 0; j < 3; j++)
				{
					R[i, j] = Vector3.Dot(a.axis(i), b.axis(j));
					AR[i, j] = Math.Abs(R[i, j]) + 1e-6f;
				}
			}
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(t[i]) > ea[i] + eb[0] * AR[i, 0] + eb[1] * AR[i, 1] + eb[2] * AR[i, 2]) return false;
				if (Math.Abs(t[0] * R[0, i] + t[1] * R[1, i] + t[2] * R[2, i]) > ea[0] * AR[0, i] + ea[1] * AR[1, i] + ea[2] * AR[2, i] + eb[i]) return false;
			}
			for (int i = 0; i < 3; i++)
			{
				int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
				for (int j = 0; j < 3; j++)
				{
					int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
					float ra = ea[i1] * AR[i2, j] + ea[i2] * AR[i1, j], rb = eb[j1] * AR[i, j2] + eb[j2] * AR[i, j1];
					if (Math.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) > ra + rb) return false;
				}
			}
			return true;
		}
	}
}
