/*
 * Knocks back whatever enters its trigger. The player is killed and flung; layer-10 objects with a
 * HumanScript are ragdolled and flung; any other rigidbody is pushed away. After a player hit,
 * every entry is ignored for 10 seconds.
 */
using UnityEngine;

public class CartweenCollision : MonoBehaviour {
	static float power = 20;
	public Vector3 selfPosition;
	public Vector3 goatPosition;
	public Vector3 direction;
	private float collisionTime;
	// Use this for initialization
	void Start () {
		collisionTime = 0;
		selfPosition = transform.position;
	}
	
	void OnTriggerEnter(Collider collision){
		if (collisionTime == 0 || Time.time - collisionTime > 10) {
			if (collision.gameObject.tag == "Player") {
					Attack tempAttack;
					tempAttack = collision.gameObject.GetComponent<Attack> ();
					goatPosition = collision.gameObject.transform.position;
					// The push is the offset from this object to the target, scaled by power (20).
					// A target 1.5 units away gets 30 units/s horizontally, and the vertical part
					// is replaced by a fixed 2.
					direction = (goatPosition - transform.position) * power;
					tempAttack.die ();
					tempAttack.setVelocityAll (new Vector3 (direction.x, 2f, direction.z));
					// Only player hits start the cooldown, so humans and other bodies can be hit
					// repeatedly.
					collisionTime = Time.time;
					PointController.GetInstance ().revive.enabled = true;
				
			} else if (collision.gameObject.layer == 10) {
					HumanScript human = collision.gameObject.GetComponent<HumanScript> ();
					if(human == null){
					return;
				}
				goatPosition = collision.gameObject.transform.position;
				direction = (goatPosition - transform.position) * power;
				human.makeRagdoll ();
				human.setVelocityAll (new Vector3 (direction.x, 2, direction.z));
			} else {
				
					goatPosition = collision.gameObject.transform.position;
					direction = (goatPosition - transform.position) * power;
					
					if (collision.rigidbody != null) {
						collision.rigidbody.velocity = new Vector3 (direction.x, 2f, direction.z);
					}
			}
		}
		
	}
}
