using UnityEngine;

/// <summary>
/// Collectible page. Touching it plays the page sound and makes the creature more aggressive.
/// </summary>
public class PageScript : MonoBehaviour {
	
	public RandomMove randomMoveComponent;
	public SlenderController slenderController;
	
	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "Player"){ // our character hits this object
			slenderController.playSound("page");
			randomMoveComponent.reduceDistance(); // trigger slenderman logic
			transform.position = new Vector3(-99999,-99999,-99999); // we move it far from our scene, so it can be hit once, cos this is page, there are 8 of them
		}
	}
}
