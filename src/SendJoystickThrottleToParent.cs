/*
 * Sends each joystick move to the vehicle controller as throttle input.
 */
using UnityEngine;

public class SendJoystickThrottleToParent : MonoBehaviour {

	public VehicleController VC;
	
	void On_JoystickMove(MovingJoystick move)
	{
   		VC.controllThrottle(move.joystickValue);
	}
}
