// Stand-in for EasyTouch's EasyButton: an on-screen button; the host presses it with Press().
using UnityEngine;

public class EasyButton : MonoBehaviour {
	public Vector2 Scale = Vector2.one;
	public bool isActivated = true;
	public bool enable = true;
	public GameObject receiverGameObject;
	public string receiverFunction;

	// Host: a press reaches the receiver only while the button is enabled, enable'd, activated and active.
	public void Press () {
		if (enabled && enable && isActivated && gameObject.activeInHierarchy && receiverGameObject != null)
			receiverGameObject.SendMessage(receiverFunction, SendMessageOptions.DontRequireReceiver);
	}
}
