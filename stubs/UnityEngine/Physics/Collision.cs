// Stand-in for the Unity engine: UnityEngine.Collision (what a collision message describes: the other side).
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		/// <summary>Own velocity minus the other side's, taken before the push-out.</summary>
		public Vector3 relativeVelocity { get; internal set; }

		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}
}
