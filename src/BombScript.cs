/*
 * Freezes the bomb body and makes its collider solid on any trigger entry.
 */
using UnityEngine;

public class BombScript : MonoBehaviour {
		
	public Rigidbody Bomb;
	
	void OnTriggerEnter () {
		Bomb.isKinematic = true;		
		Bomb.collider.isTrigger = false;
	}

}
