// Stand-in for the Unity engine: UnityEngine.Collider (world bounds are axis-aligned boxes).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or the nearest ancestor.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds => WorldBounds();

		internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);

		/// <summary>World box around a local box (center, half size) under the transform's scale and rotation.</summary>
		internal Bounds Box(Vector3 center, Vector3 half)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Quaternion q = t.rotation;
			half = Vector3.Scale(half, s);
			Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
			Vector3 e = new Vector3(
				Math.Abs(ax.x * half.x) + Math.Abs(ay.x * half.y) + Math.Abs(az.x * half.z),
				Math.Abs(ax.y * half.x) + Math.Abs(ay.y * half.y) + Math.Abs(az.y * half.z),
				Math.Abs(ax.z * half.x) + Math.Abs(ay.z * half.y) + Math.Abs(az.z * half.z));
			return new Bounds(t.position + q * Vector3.Scale(center, s), e * 2f);
		}
	}
}
