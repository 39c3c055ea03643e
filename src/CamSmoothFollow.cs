using UnityEngine;

/// <summary>
/// While enabled, moves smoothly to a point behind and above target and looks at it.
/// </summary>
public class CamSmoothFollow : MonoBehaviour {

	public Transform target;
	public float distance = 6f;
	public float height = 2.5f;
	public float damping = 5f;

	void LateUpdate () {
		if (target == null)
			return;
		Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
		transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
		transform.LookAt(target);
	}
}
