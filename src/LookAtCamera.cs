/*
 * Turns this object each frame, after Update, to face target.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	public GameObject target;

	void LateUpdate () {
		transform.LookAt(target.transform);
	}
}
