/*
 * Sends each joystick move to the vehicle controller as main steering.
 */
using UnityEngine;

public class SendJoystickToParent : MonoBehaviour {

	public VehicleController VC;
	
	void On_JoystickMove(MovingJoystick move)
	{
   		VC.controllMainJoystick(move.joystickValue);
	}
}
