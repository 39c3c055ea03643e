// Stand-in for the game engine's Rigidbody (UnityEngine 4.x API): holds its state; forces change the velocity; no gravity, no contacts.
namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1;
		public bool useGravity = true, isKinematic, freezeRotation;
		public RigidbodyConstraints constraints;

		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force) {
			if (isKinematic) return;
			float dt = Time.fixedDeltaTime;
			switch (mode) {
			case ForceMode.Force: velocity += force * dt / mass; break;
			case ForceMode.Acceleration: velocity += force * dt; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
		}

		/// Only the push on the centre is kept (no spin).
		public void AddForceAtPosition (Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

		/// Pushes away from the point, full at it and none at radius (radius 0: no falloff). A body at the point itself goes up.
		public void AddExplosionForce (float force, Vector3 position, float radius) {
			Vector3 d = transform.position + transform.rotation * centerOfMass - position;
			float dist = d.magnitude;
			if (radius > 0 && dist > radius) return;
			float k = radius > 0 ? 1 - dist / radius : 1;
			AddForce((dist > 1e-5f ? d / dist : Vector3.up) * force * k);
		}

		void FixedUpdate () {
			if (!isKinematic) transform.position += velocity * Time.fixedDeltaTime;
		}
	}
}
