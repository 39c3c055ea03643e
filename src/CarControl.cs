using UnityEngine;

/// <summary>
/// Drives the car body it sits on with its rigidbody while enabled (CoolCarScript's car).
/// </summary>
public class CarControl : MonoBehaviour {

	public float turnSpeed = 1f;
	public float acceleration = 100f;
	public float maxSquareVelocity = 400f;

	public void controllVehicleMain(Vector2 stick) {
		if (!enabled)
			return;
		transform.Rotate(0, stick.x * turnSpeed, 0);
		if (rigidbody.velocity.sqrMagnitude < maxSquareVelocity)
			rigidbody.AddForce(transform.forward * acceleration * stick.y, ForceMode.Acceleration);
	}
}
