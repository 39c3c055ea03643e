// Stand-in for EasyTouch's EasyJoystick and MovingJoystick: a stick the host moves with Move() and lets go with Release().
using UnityEngine;

public class MovingJoystick {
	public Vector2 joystickValue;
	public EasyJoystick joystick;
}

public class EasyJoystick : MonoBehaviour {
	public Vector2 JoystickValue;
	public GameObject receiverGameObject;

	// Host: the stick is held at value; it sends On_JoystickMove each frame until Release.
	public void Move (Vector2 value) {
		JoystickValue = value;
	}

	void Update () {
		if (JoystickValue != Vector2.zero)
			Send("On_JoystickMove");
	}

	// Host: the stick goes back to zero, On_JoystickMoveEnd.
	public void Release () {
		JoystickValue = Vector2.zero;
		if (enabled && gameObject.activeInHierarchy)
			Send("On_JoystickMoveEnd");
	}

	void Send (string message) {
		if (receiverGameObject != null) {
			MovingJoystick move = new MovingJoystick();
			move.joystickValue = JoystickValue;
			move.joystick = this;
			receiverGameObject.SendMessage(message, move, SendMessageOptions.DontRequireReceiver);
		}
	}
}
