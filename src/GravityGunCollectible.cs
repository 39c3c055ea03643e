/*
 * Jitters the object each frame to a random point at distance size from its parent's origin, and
 * colours its trail with TrailColor.
 */
using UnityEngine;

public class GravityGunCollectible : MonoBehaviour {
	
	public Color TrailColor;
	public float size = 0.5f;
	
	void Start () {
		
		gameObject.GetComponent<TrailRenderer>().material.SetColor("_Color", TrailColor);
	}
	
	void Update () {
		transform.localPosition = Random.onUnitSphere*size;
	}
}
