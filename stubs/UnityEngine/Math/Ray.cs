// Stand-in for the Unity engine: UnityEngine.Ray.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _direction;

		public Vector3 origin;
		public Vector3 direction { get => _direction; set => _direction = value.normalized; }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

		public Vector3 GetPoint(float distance) => origin + _direction * distance;
	}
}
