/*
 * Kills a Player-tagged object that enters this trigger, launches it away from this object and
 * enables revive.
 */
using UnityEngine;

public class HeavenForce : MonoBehaviour {
	
	public Vector3 direction;
	public Vector3 selfPosition;
	public Vector3 goatPosition;
	
	static float power = 20.0f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter (Collider collision) {
		
		if (collision.gameObject.tag == "Player") {	
			Attack player = collision.gameObject.GetComponent<Attack>();

			goatPosition = collision.gameObject.transform.position;
			direction = (goatPosition - transform.position)*power;
			player.die();
			// Horizontal speed is 20 times the offset, and vertical speed is fixed at -20. An
			// offset of (1,5,2) gives a velocity of (20,-20,40).
			player.setVelocityAll(new Vector3(direction.x, -20, direction.z));		
			PointController.GetInstance().revive.enabled = true;
		}
	}
}
