/*
 * Tells the FullVersionBuy on fullVersionBuy to show its notice when an object named GOAT collides
 * with this one.
 */
using UnityEngine;

public class FreeCollider : MonoBehaviour {

	
	public GameObject fullVersionBuy;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.name=="GOAT")
		{
			fullVersionBuy.GetComponent<FullVersionBuy>().OnBoundryEnter();
		}
	}
}
