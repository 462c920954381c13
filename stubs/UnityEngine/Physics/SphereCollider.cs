// Stand-in for the Unity engine: UnityEngine.SphereCollider.
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.position + transform.rotation * Vector3.Scale(center, s), Vector3.one * (2f * r));
		}
	}
}
