/*
 * Snaps this object to the target's position every frame, after movement updates have run.
 */
using UnityEngine;

public class FollowPoint : MonoBehaviour 
{	
	public Transform target;
	
	void LateUpdate() 
	{		
		transform.position = target.transform.position;
	}
}
