/*
 * Drivable car whose entry object trades places with a shared car body (CoolCar). On entering, the
 * car body moves onto this object. This object is then parked far below the map as kinematic,
 * while steering, the follow camera and the chosen body look are switched on. Exiting reverses the
 * swap and carries the car's velocity over. Each frame, engine RPM is worked out from the car
 * body's speed and the current gear ratio. Gears are shifted against the RPM limits, and the RPM
 * sets the engine sound pitch.
 */
using UnityEngine;
using System.Collections;

public class CoolCarScript : MonoBehaviour, VehicleInterface
{
        public VehicleController VC;
        
        public SkinnedMeshRenderer GoatDriver;
	
        private int LIFE = 5;
        private bool inCar;
	private int dmg;
	private float lastClick;
	
	public AudioClip startEngine;
	
	private int CurrentGear = 0;
        private float EngineRPM = 0.0f;
        private float MaxEngineRPM = 3000.0f;
	private float MinEngineRPM = 1000.0f;
        public float[] GearRatio;
	
	public AudioClip carExplosion;
	
	public Transform CameraPosition;
	public Transform LookPosition;
	public Transform ShortPosition;
	public bool isInside;
	public CamSmoothFollow cameraFollow;
	public CarControl carControll;
	public Transform COM;
	public Transform CoolCar;
	private ChooseCarBody CarBody;
	private Rigidbody coolCarRigidbody;
	public ChooseCarBody.CarBodyType CarBodyType;

	void Start () 
	{	if(GoatDriver != null)
		GoatDriver.gameObject.SetActive(false);
		inCar = false;
		lastClick = Time.time;
		audio.mute = true;
		
		CarBody = CoolCar.GetComponent<ChooseCarBody>();
		coolCarRigidbody = CoolCar.rigidbody;
	}
        
        
        public void ride()
        {
                if(GoatDriver != null)
		GoatDriver.gameObject.SetActive(true);
                
		PointController.GetInstance().ride(PointController.pointsCollect.car);
		
		cameraFollow.enabled = true;
                cameraFollow.target = COM;
                
                carControll.enabled = true;
                

                // Order matters: the car body takes this transform's place before this object is
                // moved to y = -500 and frozen.
                CoolCar.transform.position = transform.position;
		CoolCar.transform.rotation = transform.rotation;
		transform.position = new Vector3(0, -500, 0);
                
		transform.rigidbody.isKinematic = true;
		
		CarBody.EnterCar(CarBodyType);
                
        }
        public void exitRide()
        {
                if (GoatDriver != null)
		GoatDriver.gameObject.SetActive(false);
                
                carControll.enabled = false;
                

		
		
		// Made dynamic and given the car's velocity before it returns to the car's pose, so it
		// carries on with the car's motion.
		rigidbody.isKinematic = false;
		rigidbody.velocity = CoolCar.rigidbody.velocity;
		
		PointController.GetInstance().exitRide();
		
		cameraFollow.enabled = false;
		
		
		transform.position = CoolCar.transform.position;
		transform.rotation = CoolCar.transform.rotation;
		
		// The car body is parked away first, then ExitCar makes it kinematic and hides its
		// renderers.
		CoolCar.transform.position = new Vector3(0, -500, 0);
		
		CarBody.ExitCar();
        }
        

		
	IEnumerator startEngineNow()
	{
		yield return new WaitForSeconds(1);
		
		// The engine loop starts only if the player is still inside after one second. A quick exit
		// sets inCar false, and the sound stays off.
		if(inCar){
			audio.Play();
			audio.mute = false;
		}
	}
	
	void Update()
	{
		// GearRatio must not be empty, because CurrentGear starts at 0 and is indexed every frame.
		EngineRPM = coolCarRigidbody.velocity.magnitude * GearRatio[CurrentGear];
		ShiftGears();
		// Pitch runs from 1 up to a clamp of 2. For example, 1500 RPM against the 3000 maximum
		// gives 1.5.
		audio.pitch = Mathf.Abs(EngineRPM / MaxEngineRPM ) + 1;
		if (audio.pitch > 2.0f)
		{
		    audio.pitch = 2.0f;
		}
	}
	/// <summary>
	/// At or above MaxEngineRPM, picks the lowest gear whose estimate (squared speed / 4 × ratio)
	/// stays under the maximum. At or below MinEngineRPM, picks the highest gear whose estimate is
	/// above the minimum. If no gear fits, the current gear stays. Example: at speed 20 the
	/// estimate is 100 × ratio, so ratio 25 gives 2500 and passes the upshift test.
	/// </summary>
	private void ShiftGears() {
	    int AppropriateGear;
	    if ( EngineRPM >= MaxEngineRPM ) {
		AppropriateGear = CurrentGear;
		for ( int i = 0; i < GearRatio.Length; i ++ ) {
		    if ( coolCarRigidbody.velocity.sqrMagnitude / 4.0f * GearRatio[i] < MaxEngineRPM ) {
			AppropriateGear = i;
			break;
		    }
		}
		
		CurrentGear = AppropriateGear;
	    }
	    
	    if ( EngineRPM <= MinEngineRPM ) {
		AppropriateGear = CurrentGear;
		for ( int j = GearRatio.Length-1; j >= 0; j -- ) {
		    if ( coolCarRigidbody.velocity.sqrMagnitude / 4.0f * GearRatio[j] > MinEngineRPM ) {
			AppropriateGear = j;
			break;
		    }
		}
		CurrentGear = AppropriateGear;
	    }
	}
        
	public void killObject()
	{
		// Sets dmg to LIFE, then leaves the car through the normal exit path.
		dmg = LIFE;
		exitObject();
	}
	
	public void enterObject()
	{
		ride();
		NGUITools.PlaySound (startEngine);
		
		StartCoroutine(startEngineNow());
		
		inCar = true;
	}
	
	public void exitObject()
	{
		audio.Stop();
		audio.mute = true;
		exitRide();
		
		inCar = false;
	}
	
	public void controllVehicleMain (Vector2 mainJoystick) 
	{
		carControll.controllVehicleMain(mainJoystick);
	}
	
	public void controllVehicleThrottle(Vector2 throttle){}
	

	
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
		return false;
	}
	
	public PointController.pointsCollect getType()
	{
		return PointController.pointsCollect.car;
	}
}
