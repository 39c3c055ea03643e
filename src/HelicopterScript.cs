/*
 * Helicopter vehicle driven by two joysticks. Entering registers the ride, sets the rotor speed
 * and unmutes the engine one second later if sound is on. Throttle input pushes the helicopter
 * rigidbody along its forward axis and sets the speeds of both rotors. Update spins the rotors and
 * sets the engine pitch from those speeds. killObject acts only once, moving dmg from 0 to 1,
 * after which isDead reports true.
 */
using UnityEngine;
using System.Collections;

public class HelicopterScript : MonoBehaviour, VehicleInterface {

	public Rigidbody Helicopter;
	
	private int dmg;
	private float lastClick;
	
	public AudioClip startEngine;
	
	public Transform BigRotor;
	public Transform BackRotot;
	private float throttleSpeed;
	private float rotationSpeed;
	
	public AudioClip helicopterExplosion;
	private bool soundOn;
	
	public Transform CameraPosition;
	public Transform LookPosition;
	public Transform ShortPosition;
	public bool isInside;

	void Start () 
	{
		// soundOn is read again from PointController on enter and exit, so a changed setting takes
		// effect at the next of those calls.
		soundOn = PointController.GetInstance().SoundOn;
	
		lastClick = Time.time;
		
		audio.mute = true;
		
		dmg = 0;
	}
	
	void Update()
	{
		BigRotor.Rotate(new Vector3(0, 0, throttleSpeed) * Time.deltaTime);
		BackRotot.Rotate(new Vector3(0, 0, rotationSpeed) * Time.deltaTime);
		if (soundOn)
		{
			// Pitch follows rotor speed: 1000 on entry gives 1.0, and full throttle (|y| = 1,
			// speed 2000) gives 1.5.
			audio.pitch = 0.5f + throttleSpeed / 2000;
		}
	}
	
	IEnumerator runEngine()
	{
		yield return new WaitForSeconds(1);
		
		if(soundOn){
			audio.mute = false;
		}
	}
	
	public void killObject( )
	{
		// The dmg check keeps the explosion, constraint release and exit from running again on
		// later hits.
		if(dmg == 0){
			NGUITools.PlaySound (helicopterExplosion);
			
			rigidbody.constraints = RigidbodyConstraints.None;
		
			PointController.GetInstance().showText("boom!");
			dmg = 1;
				
			exitObject();
		}
	}
	
	public void enterObject()
	{
		soundOn = PointController.GetInstance().SoundOn;
	
		lastClick = Time.time;
		
		PointController.GetInstance().ride(PointController.pointsCollect.helicopter);
		
		NGUITools.PlaySound (startEngine);
		StartCoroutine(runEngine());
		throttleSpeed = 1000;
	}
	
	public void exitObject()
	{
		soundOn = PointController.GetInstance().SoundOn;
	
		lastClick = Time.time;
		
		PointController.GetInstance().exitRide();
		audio.mute = true;
		
		throttleSpeed = 0;
		rotationSpeed = 0;
	}
	
	public void controllVehicleMain (Vector2 mainJoystick)
	{
   		// Both axes turn about an up axis: x by x/3 degrees in world space, y by y/8 in local
   		// space. Each call gives one step.
   		transform.Rotate(Vector3.up, mainJoystick.x / 3, Space.World);
   		transform.Rotate(Vector3.up, mainJoystick.y / 8, Space.Self);
	}
	
	public void controllVehicleThrottle (Vector2 throttle) 
	{
   		// An impulse along forward, scaled by throttle.y, so negative input pushes backward. Even
   		// a zero throttle sets the rotor speed to 1000.
   		Helicopter.AddForce(Helicopter.transform.forward * 10000 * Time.deltaTime * throttle.y, ForceMode.Impulse);
   		throttleSpeed = (Mathf.Abs(throttle.y) + 1) * 1000;
		rotationSpeed = 1000;
	}
	
	public Transform getCamera()
	{
		return CameraPosition;
	}
	public Transform getLook()
	{
		return LookPosition;
	}
	public Transform getShort()
	{
		return ShortPosition;
	}
	
	public Vector3 getCameraPosition()
	{
		return CameraPosition.position;
	}
	public Vector3 getLookPosition()
	{
		return LookPosition.position;
	}
	public Vector3 getShortPosition()
	{
		return ShortPosition.position;
	}
	public bool getInside()
	{
		return isInside;
	}
	public void setInside(bool isIn)
	{
		isInside = isIn;
	}
	
	public void shoot(){}
	
	public Transform getPosition()
	{
		return transform;
	}
	
	public bool isDead()
	{
		if(dmg == 0){return false;}else{return true;}
	}
	
	public PointController.pointsCollect getType()
	{
		return PointController.pointsCollect.helicopter;
	}
}
