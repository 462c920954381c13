// Stand-in for the Unity engine: UnityEngine.Joint (plain: the body keeps its offset to the connected body).
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;

		[System.NonSerialized] Rigidbody recorded;
		[System.NonSerialized] Vector3 offPos;
		[System.NonSerialized] Quaternion offRot;

		/// <summary>Moves this object's body to its recorded offset from the connected body.</summary>
		internal void Follow()
		{
			Rigidbody body = GetComponent<Rigidbody>(), cb = connectedBody;
			if (body == null || cb == null || body.isKinematic) { recorded = null; return; }
			Transform bt = body.transform, ct = cb.transform;
			if (!ReferenceEquals(recorded, cb))
			{
				recorded = cb;
				Quaternion inv = Quaternion.Inverse(ct.rotation);
				offPos = inv * (bt.position - ct.position);
				offRot = inv * bt.rotation;
			}
			bt.position = ct.position + ct.rotation * offPos;
			bt.rotation = ct.rotation * offRot;
			body.velocity = cb.velocity;
			body.angularVelocity = cb.angularVelocity;
			body.jointTo = cb;
		}
	}
}
