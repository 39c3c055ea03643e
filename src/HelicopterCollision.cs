/*
 * A collision with an "indestructible" object wrecks the helicopter and calls VC.destroyObject.
 * Hitting an untagged object that has a rigidbody pushes it away with explosion force.
 */
using UnityEngine;

public class HelicopterCollision : MonoBehaviour {

	public VehicleController VC;
	
	void OnCollisionEnter(Collision col)
	{
		if(col.transform.tag == "indestructible")
		{
			transform.gameObject.GetComponent<HelicopterScript>().killObject();
			VC.destroyObject();
		}else
		if(col.transform.tag == "Untagged" && col.rigidbody != null)
		{
			col.rigidbody.AddExplosionForce(50000, transform.position, 0);
		}
	}
	
	public void destroyObject() {
		transform.gameObject.GetComponent<HelicopterScript>().killObject();
		VC.destroyObject();
	}
}
