/*
 * Catapult vehicle that holds the goat, lets the player aim it and then launches the goat as a
 * ragdoll. On entering, the "Load" clip is frozen at speed 0, so its time works as a pose value.
 * Joystick input then turns the catapult and sets that time, which stands for how far it is drawn
 * back. shoot starts a coroutine that plays "Fire" from a point matched to that time. It waits for
 * the clip to end, moves the goat out, returns to the normal camera, kills the goat via Attack and
 * gives it a velocity taken from the load.
 */
using UnityEngine;
using System.Collections;

public class Catapult : MonoBehaviour, VehicleInterface {

	public SkinnedMeshRenderer GoatCatapulter;
	private Animation _animation;
	private bool inCatapult;
	public Transform MainGoat;
	private float lastClick;
	
	private Vector3 firePosition;
	private Vector2 shootVector;
	public Transform firePoint;
	
	public float CatapultPowerFactor = 1.0f;
	
	public AudioClip shotSound;
	
	public Transform CameraPosition;
	public Transform LookPosition;
	public Transform ShortPosition;
	public bool isInside;
	
	void Start () {
		GoatCatapulter.enabled = false;
		inCatapult = false;
		lastClick = Time.time;
		_animation = animation;
		
		shootVector = new Vector3(0, 0.5f);
	}
        
        
        /// <summary>
        /// Time 0.37 is close to the full draw. Speed 0 stops the clip advancing, so only the
        /// joystick handlers change the pose after this.
        /// </summary>
        public void ride()
        {
                GoatCatapulter.enabled = true;
                _animation.clip = _animation.GetClip("Load");
                _animation["Load"].time = 0.37f;
                _animation["Load"].speed = 0;
                _animation.Play("Load");
                PointController.GetInstance().ride(PointController.pointsCollect.catapult);
        }
        
        public void exitRide()
        {
                GoatCatapulter.enabled = false;
                PointController.GetInstance().exitRide();
        }
        
        

        

	/// <summary>
	/// The y axis maps onto the load time: y = -1 gives 0.1855 and y = 1 gives 0.1855 + 2 × 0.09275
	/// = 0.371.
	/// </summary>
	void On_JoystickMove (MovingJoystick move) 
			{
	   		transform.Rotate(Vector3.up, move.joystickValue.x * Time.deltaTime * 30);
	   		 _animation["Load"].time =  0.1855f + (move.joystickValue.y + 1.0f) * 0.09275f;
			}
			
	private void shootRagdoll()
	{
	        GoatCatapulter.enabled = false;
	        PointController.GetInstance().catapultShot();
	        
	        inCatapult = false;
	        
	        
	        // Puts the goat 0.5 units toward the catapult's left and 4 units up, and clears its
	        // velocity. This replaces the firePoint position set just before in performShot.
	        MainGoat.position = transform.position + transform.right * -0.5f + transform.up * 4;
	        MainGoat.rigidbody.useGravity = true;
	        MainGoat.rigidbody.velocity = Vector3.zero;
	}
	
	IEnumerator performShot () 
	     {
	        NGUITools.PlaySound (shotSound);
	        // With load time 0.37, y is about 0.997, so "Fire" starts near 0. With 0.1855, y is
	        // about 0.5, so it starts at 0.167 × 0.5 ≈ 0.084.
	        shootVector = new Vector2(0, _animation["Load"].time * 2.695f);
	        _animation.clip = _animation.GetClip("Fire");
	        _animation["Fire"].speed = 1;
	        _animation["Fire"].time = 0.167f * (1 - shootVector.y);
	        _animation.Play("Fire");
	        
	        // Waits out the rest of the Fire clip from its start offset, plus 0.01 s, so the goat
	        // is released only after the throw animation ends.
	        yield return new WaitForSeconds (_animation["Fire"].length - _animation["Fire"].time + 0.01f);
	        
	        MainGoat.rotation = transform.rotation;
	        MainGoat.transform.position = firePoint.position;
	        shootRagdoll();
	        
	        PointController.GetInstance().switchToNormalCamera();
	        
	        Attack attack = MainGoat.GetComponent<Attack>();
	        Rigidbody root = attack.die();
	        // The speed factor is (y² + 0.1) × 30 × CatapultPowerFactor. For example, y = 0.5 and
	        // factor 1 gives 0.35 × 30 = 10.5 along forward plus 0.25 up.
	        attack.setVelocityAll( (transform.forward + new Vector3(0,0.25f * CatapultPowerFactor,0)) * (shootVector.magnitude * shootVector.magnitude + 0.1f) * 30 * CatapultPowerFactor);
	     }

	public void enterObject()
	{
		lastClick = Time.time;
		ride();
	}
	
	public void exitObject()
	{
		exitRide();
	}
	
	public void controllVehicleMain (Vector2 mainJoystick) 
	{
   		transform.Rotate(Vector3.up, mainJoystick.x * Time.deltaTime * 30);
   		// Unlike On_JoystickMove, y is negated here: y = 1 gives 0.1855 and y = -1 gives 0.1855 +
   		// 2 × 0.092 = 0.3695.
   		_animation["Load"].time =  0.1855f + (-mainJoystick.y + 1.0f) * 0.092f;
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
	
	public void shoot()
	{
	     StartCoroutine(performShot());
	}
	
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
		return PointController.pointsCollect.catapult;
	}
	
	public void killObject()
	{}
}
