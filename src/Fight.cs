/*
 * After a random 3 to 5 second delay, checks every 2 seconds and plays idle1 once the opponent's
 * collider has been disabled.
 */
using UnityEngine;

public class Fight : MonoBehaviour {
	
	
	public BoxCollider opponent_fighter;
	private string NORMAL_ANIMATION_NAME ;
	// Use this for initialization
	void Start () {
		
		NORMAL_ANIMATION_NAME = "idle1";
		InvokeRepeating("checkIfDead", Random.Range(3f, 5f), 2);
	}
	
	void checkIfDead()
	{
		if(!opponent_fighter.enabled)
		{
			animation.clip = animation.GetClip(NORMAL_ANIMATION_NAME);
			animation.Play();
		}
	}
}
