// Stand-in for Unity's Rigidbody. Each physics step (Physics.Step, after FixedUpdate) moves a
// non-kinematic body of an active object: the forces and torques added since the last step are
// applied (Force and Acceleration over the step, Impulse and VelocityChange at once; Force and
// Impulse over mass), then gravity when useGravity, linear drag (velocity times 1 - drag * dt) and
// angular drag (0.05, as Unity's default), then position and rotation follow the velocities. Torque
// turns the body as if its inertia equalled its mass; angular speed is capped at Unity's default 7
// rad/s. No contact response: bodies pass through colliders (Physics only reports the contacts).
using System;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		[NonSerialized] Vector3 force, impulse, torque;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
				this.force += mode == ForceMode.Force ? force / mass : force;
			else
				impulse += mode == ForceMode.Impulse ? force / mass : force;
		}
		public void AddTorque(float x, float y, float z) { torque += new Vector3(x, y, z) / mass; }

		// Moves the body over one step; returns how far it moved.
		internal Vector3 Integrate(float dt)
		{
			Vector3 f = force, i = impulse, t = torque;
			force = impulse = torque = Vector3.zero;
			if (isKinematic)
				return Vector3.zero;
			velocity += f * dt + i + (useGravity ? Physics.gravity * dt : Vector3.zero);
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity = (angularVelocity + t * dt) * Mathf.Clamp01(1f - 0.05f * dt);
			if (angularVelocity.magnitude > 7f)
				angularVelocity = angularVelocity.normalized * 7f;
			Transform tr = transform;
			if (angularVelocity.sqrMagnitude > 0f)
				tr.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * tr.rotation;
			Vector3 moved = velocity * dt;
			tr.position += moved;
			return moved;
		}
	}
}
