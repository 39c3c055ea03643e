/*
 * On each physics step, snaps this object to followTransform's position and eases its rotation
 * toward the direction that target moved since the previous step.
 */
using UnityEngine;

public class CarRotation : MonoBehaviour {
	
	private Vector3 prev_position;
	private Vector3 tempDirection;
	public Transform followTransform;
	private Transform myTransform;
	public float smoothRotation = 10;
	
	void Start(){
		myTransform = transform;
		prev_position = followTransform.position;
	}
	
	void FixedUpdate(){
		
		myTransform.position = followTransform.position;
		
		tempDirection = followTransform.position - prev_position;
		// This is skipped when the target has not moved, because a zero vector gives LookRotation
		// no direction.
		if (tempDirection != Vector3.zero) {
			Quaternion qst_look_rotation = Quaternion.LookRotation (tempDirection, Vector3.up);
			myTransform.rotation = Quaternion.Lerp (myTransform.rotation, qst_look_rotation, smoothRotation * Time.deltaTime);
		}
		
		prev_position = followTransform.position;
	}
}
