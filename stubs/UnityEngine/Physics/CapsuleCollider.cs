// Stand-in for the Unity engine: UnityEngine.CapsuleCollider (bounded as a box).
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>0 = X, 1 = Y, 2 = Z.</summary>
		public int direction = 1;

		internal override Bounds WorldBounds()
		{
			Vector3 half = Vector3.one * radius;
			half[direction] = Math.Max(height * 0.5f, radius);
			return Box(center, half);
		}
	}
}
