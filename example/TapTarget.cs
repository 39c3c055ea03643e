using UnityEngine;

// Stand-in for an NGUI button's click message: tapping the button's object sends method to target.
public class TapTarget : MonoBehaviour {
	public GameObject target;
	public string method;
}
