// Stand-in for the Unity engine: UnityEngine.Physics (plain step: integrate, joints, bounds overlap, raycast).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) p, (Collider, Collider) q) =>
				ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2) ||
				ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
			public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
		}

		static readonly PairComparer comparer = new PairComparer();
		/// <summary>Overlapping pairs of the last step; true for trigger pairs.</summary>
		static Dictionary<(Collider, Collider), bool> pairs = new Dictionary<(Collider, Collider), bool>(comparer);
		/// <summary>The layer collision matrix: per layer, the mask of layers its colliders never meet.</summary>
		static readonly int[] ignored = new int[32];

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignored[layer1] |= 1 << layer2;
			ignored[layer2] |= 1 << layer1;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray, out _, maxDistance, layerMask);

		/// <summary>The nearest non-trigger collider in the mask that the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				// Trigger colliders are never hit here, whereas Unity's Raycast reports them by
				// default through Physics.queriesHitTriggers.
				if (c.isTrigger || !Takes(c) || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
				// The ray is tested against the collider's axis-aligned bounds rather than its
				// real shape as in Unity, and the normal is the face of that box.
				Bounds b = c.bounds;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance || found && d >= hitInfo.distance) continue;
				Vector3 p = ray.GetPoint(d), n = Vector3.zero;
				int axis = 0;
				float best = -1f;
				for (int k = 0; k < 3; k++)
				{
					float r = b.extents[k] > 0f ? Math.Abs(p[k] - b.center[k]) / b.extents[k] : 1f;
					if (r > best) { best = r; axis = k; }
				}
				n[axis] = p[axis] < b.center[axis] ? -1f : 1f;
				hitInfo = new RaycastHit { point = p, normal = n, distance = d, collider = c };
				found = true;
			}
			return found;
		}

		static bool Takes(Collider c)
		{
			if (!c.enabled) return false;
			Rigidbody rb = c.attachedRigidbody;
			return rb == null || rb.detectCollisions;
		}

		static bool Dynamic(Rigidbody rb) => rb != null && !rb.isKinematic && rb.jointTo == null;

		static Rigidbody Root(Rigidbody rb)
		{
			for (int i = 0; rb != null && rb.jointTo != null && i < 64; i++) rb = rb.jointTo;
			return rb;
		}

		/// <summary>One fixed step; the frame loop calls it after FixedUpdate.</summary>
		internal static void Simulate(float step)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(step);
			HashSet<Joint> done = new HashSet<Joint>();
			foreach (Joint j in Object.FindObjectsOfType<Joint>()) Follow(j, done);

			List<Collider> cols = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (Takes(c)) cols.Add(c);
			int n = cols.Count;
			Bounds[] bnd = new Bounds[n];
			Rigidbody[] rbs = new Rigidbody[n];
			for (int i = 0; i < n; i++) { bnd[i] = cols[i].bounds; rbs[i] = cols[i].attachedRigidbody; }

			var now = new Dictionary<(Collider, Collider), bool>(comparer);
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Rigidbody ra = rbs[i], rb = rbs[j];
					if (ra == null && rb == null || ReferenceEquals(ra, rb)) continue;
					Collider a = cols[i], b = cols[j];
					if ((ignored[a.gameObject.layer] & 1 << b.gameObject.layer) != 0) continue;
					bool trig = a.isTrigger || b.isTrigger;
					if (!trig && (!Dynamic(ra) && !Dynamic(rb) || ReferenceEquals(Root(ra), Root(rb)))) continue;
					// Contacts come from overlapping axis-aligned bounds. A contact moves each
					// dynamic body out along the shallowest axis and stops its velocity toward the
					// other: an overlap of 0.4 moves two dynamic bodies 0.2 each. Unity's solver
					// instead uses the real shapes, friction and material bounce.
					Vector3 pen = Vector3.Min(bnd[i].max, bnd[j].max) - Vector3.Max(bnd[i].min, bnd[j].min);
					if (pen.x <= 0f || pen.y <= 0f || pen.z <= 0f) continue;
					if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
					bool was = pairs.ContainsKey((a, b));
					now[(a, b)] = trig;
					if (trig)
					{
						string m = was ? "OnTriggerStay" : "OnTriggerEnter";
						Send(a, m, b);
						Send(b, m, a);
						continue;
					}
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					int axis = pen.x <= pen.y && pen.x <= pen.z ? 0 : pen.y <= pen.z ? 1 : 2;
					float dir = bnd[i].center[axis] < bnd[j].center[axis] ? -1f : 1f;
					bool both = Dynamic(ra) && Dynamic(rb);
					if (Dynamic(ra)) Push(ra, axis, dir, pen[axis] * (both ? 0.5f : 1f), rbs, bnd);
					if (Dynamic(rb)) Push(rb, axis, -dir, pen[axis] * (both ? 0.5f : 1f), rbs, bnd);
					string cm = was ? "OnCollisionStay" : "OnCollisionEnter";
					Send(a, cm, new Collision { collider = b, relativeVelocity = va - vb });
					Send(b, cm, new Collision { collider = a, relativeVelocity = vb - va });
				}

			HashSet<Collider> taking = new HashSet<Collider>(cols);
			foreach (var p in pairs)
			{
				Collider a = p.Key.Item1, b = p.Key.Item2;
				if (now.ContainsKey(p.Key) || a == null || b == null || !taking.Contains(a) || !taking.Contains(b)) continue;
				if (p.Value)
				{
					Send(a, "OnTriggerExit", b);
					Send(b, "OnTriggerExit", a);
				}
				else
				{
					Send(a, "OnCollisionExit", new Collision { collider = b });
					Send(b, "OnCollisionExit", new Collision { collider = a });
				}
			}
			pairs = now;
		}

		/// <summary>A joint whose connected body follows a joint of its own waits for that one.</summary>
		static void Follow(Joint j, HashSet<Joint> done)
		{
			if (!done.Add(j)) return;
			if (j.connectedBody != null)
			{
				Joint k = j.connectedBody.GetComponent<Joint>();
				if (k != null) Follow(k, done);
			}
			j.Follow();
		}

		/// <summary>Moves the body out along the axis, stops its velocity into the other side; frozen axes stay.</summary>
		static void Push(Rigidbody body, int axis, float dir, float depth, Rigidbody[] rbs, Bounds[] bnd)
		{
			if (((int)body.constraints & (2 << axis)) != 0) return;
			Vector3 d = Vector3.zero;
			d[axis] = dir * depth;
			body.transform.position += d;
			if (body.velocity[axis] * dir < 0f) body.velocity[axis] = 0f;
			for (int k = 0; k < rbs.Length; k++)
				if (ReferenceEquals(rbs[k], body)) bnd[k].center += d;
		}

		static void Send(Collider c, string message, object arg)
		{
			c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
