// Stand-in for the Unity engine: UnityEngine.BoxCollider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() => Box(center, size * 0.5f);
	}
}
