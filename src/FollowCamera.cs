/*
 * Keeps the camera at its starting offset from the target and turns that offset around the
 * vertical axis so it trails the target's yaw, with higher damping turning faster. The camera then
 * looks at the target after movement has run.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour 
{	
	public GameObject target;
	public float damping;

	Vector3 offset;
	
	void Start() 
	{		
		offset = target.transform.position - transform.position;
	}
	
	void LateUpdate() 
	{		
		float currentAngle = transform.eulerAngles.y;
		
		float desiredAngle = target.transform.eulerAngles.y;
		
		float angle = Mathf.LerpAngle (currentAngle, desiredAngle, Time.deltaTime * damping);
			
		Quaternion rotation = Quaternion.Euler (0, angle, 0);

		transform.position = target.transform.position - (rotation * offset);
		
		transform.LookAt (target.transform);
	}
}
