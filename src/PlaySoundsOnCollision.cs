/*
 * On collision, ignores several tags and reports invisibleWall hits to PointController.noPass.
 * Otherwise, unless the object is tagged indestructible, it asks that object's Points component,
 * if present, to play its sound.
 */
using UnityEngine;

public class PlaySoundsOnCollision : MonoBehaviour {

	void OnCollisionEnter(Collision col)
	{
		if(col.transform.tag == "noDmg" || col.transform.tag == "freeCollider" ||col.transform.tag == "balloon" || col.transform.tag == "car" || col.transform.tag == "Player")
			return;

		if (col.transform.tag == "invisibleWall") {
			PointController.GetInstance ().noPass ();	
		} else {
			if (col.transform.tag != "indestructible") {
				Points temp = col.gameObject.GetComponent<Points> ();
				if (temp != null)
					temp.playSound ();
			}
		}
	}
}
