// Stand-in for the Unity engine: UnityEngine.Rigidbody (plain integration, see Physics.Simulate).
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;

		// Accumulated this step: accelerations (times dt at the step) and velocity changes.
		[NonSerialized] Vector3 accel, deltaV, angAccel, deltaW;

		/// <summary>The body this one follows through a joint in the current step.</summary>
		[NonSerialized] internal Rigidbody jointTo;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Add(ref accel, ref deltaV, force, mode);
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);

		/// <summary>The inertia is taken as the mass about every axis.</summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => Add(ref angAccel, ref deltaW, torque, mode);

		void Add(ref Vector3 acc, ref Vector3 dv, Vector3 v, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: acc += v / mass; break;
				case ForceMode.Acceleration: acc += v; break;
				case ForceMode.Impulse: dv += v / mass; break;
				default: dv += v; break;
			}
		}

		internal void Step(float dt)
		{
			Vector3 a = accel, dv = deltaV, aw = angAccel, dw = deltaW;
			accel = deltaV = angAccel = deltaW = Vector3.zero;
			jointTo = null;
			if (isKinematic) return;
			a += Physics.gravity;
			velocity += a * dt + dv;
			angularVelocity += aw * dt + dw;
			velocity *= Math.Max(0f, 1f - drag * dt);
			angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
			if (angularVelocity.sqrMagnitude > 49f) angularVelocity = angularVelocity.normalized * 7f;
			for (int k = 0; k < 3; k++)
			{
				if (((int)constraints & (2 << k)) != 0) velocity[k] = 0f;
				if (((int)constraints & (16 << k)) != 0) angularVelocity[k] = 0f;
			}
			Transform t = transform;
			t.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
		}
	}
}
