/*
 * Lets the player grab a physics object in front of them, carry it, and launch it. A charge value
 * drains while carrying and refills when idle. buttonDown switches between tryToCatch and
 * tryToShoot. catchObject records the held object and its size class by layer, Update pulls the
 * object toward one of three anchor transforms while spending charge, and fire releases it with an
 * impulse. Charge is shown as the fill of GravityGunSprite, and reaching zero drops the object.
 * The gunForce level set by init decides trail colour and width, shot power, range, drain and
 * refill.
 */
using UnityEngine;

public class GravityGun : MonoBehaviour {
	
	public bool gunEnabled;
	public Transform targetPositionTransform;
	public Transform bigTargetPositionTransform;
	public Transform hugeTargetPositionTransform;
	public Transform thisTransform;
	public Transform shotOrigin;
	
	private RaycastHit rayHit;
	public bool heldObject;
	public HumanScript human;
	public bool isHuman;
	private bool bigObject;
	private bool hugeObject;
	public Transform heldTransform;
	public Vector3 heldCenterOfMass;
	private float minSqrRangeToShoot;
	public LayerMask mask;
	public Transform TrailTransform;
	public TrailRenderer Trail;
	private float weight;
	public float movementSmooth = 3.0f;
	
	private float liftSpeed = 10f;

	/// <summary>
	/// Charge runs from 0 to 1; Update clamps the refill at 1 and drops the object at 0 or below.
	/// </summary>
	private float ammo = 1f;
	private float powerLoss = 0.05f;
	private float shootPower = 15f;


	private float range = 1f;
	public GameObject GravityGunButton;
	public UISprite GravityGunSprite;
	
	public Color[] colors;
	public int gunForce;
	
	public AudioClip TooWeakSound;
	public AudioClip PickUpSound;
	
	private bool infiniteAmmo;
	
	private void Awake () {

		thisTransform = transform;
		Trail.enabled = false;
		gunEnabled = false;
		
		infiniteAmmo = false;
		// Only a stored value of 1 turns on infinite ammo, which skips all draining.
		if(PlayerPrefs.HasKey("INFINITE_GRAVITY_GUN") && PlayerPrefs.GetInt("INFINITE_GRAVITY_GUN")==1) {
			infiniteAmmo=true;
		}
			
	}
	
	public void init(int gunForce){
		
		this.gunForce = gunForce;
		
		// Only the local copy is raised to 1, which keeps the colour index at 0. The field stays
		// 0, so with force 0 the trail width is 0.01, shootPower is 10 and range is 1.
		if(gunForce == 0) {
			gunForce = 1;
		}
		
		// colors needs at least gunForce entries; level 7 reads colors[6].
		GravityGunSprite.color = colors[gunForce-1];
		
		Trail.renderer.material.SetColor("_Color", colors[gunForce-1]);
		// Width grows by 1/400 per level, e.g. level 4 gives 0.01 + 0.01 = 0.02.
		Trail.startWidth = 0.01f+this.gunForce/400f;
		Trail.endWidth = 0.01f+this.gunForce/400f;
		shootPower = 10f + this.gunForce;
		range = 1 + this.gunForce;
		
		// Below level 7 and without infinite ammo, the gun starts disabled and its button hidden
		// until pickUp is called.
		if(gunForce == 7 || infiniteAmmo){
			gunEnabled = true;
		}else {
			GravityGunButton.SetActive(false);
		}
	}
	
	public void makeGiant(){
		
		// Multiplies the current values, so repeated calls compound, and makeMini does not exactly
		// undo it: range becomes 3 x 0.75 = 2.25 times the start.
		range *= 3f;
		
		Vector3 v3 = shotOrigin.localPosition;
		v3.y*=0.31f;
		shotOrigin.localPosition = v3;
		
		v3 = targetPositionTransform.localPosition;
		v3.y*=0.50f;
		targetPositionTransform.localPosition = v3;
		
		v3 = bigTargetPositionTransform.localPosition;
		v3.y*=0.40f;
		v3.z*=0.55f;
		bigTargetPositionTransform.localPosition = v3;
		
		v3 = hugeTargetPositionTransform.localPosition;
		v3.y*=0.30f;
		v3.z*=0.42f;
		hugeTargetPositionTransform.localPosition = v3;
	}
	
	
	public void makeMini(){
		range *= 0.75f;
		
		Vector3 v3 = shotOrigin.localPosition;
		v3.y*=1.5f;
		shotOrigin.localPosition = v3;
		
		v3 = targetPositionTransform.localPosition;
		v3.y*=1.5f;
		targetPositionTransform.localPosition = v3;
		
		v3 = bigTargetPositionTransform.localPosition;
		v3.y*=1.4f;
		v3.z*=2f;
		bigTargetPositionTransform.localPosition = v3;
		
		v3 = hugeTargetPositionTransform.localPosition;
		v3.y*=1.3f;
		v3.z*=2f;
		hugeTargetPositionTransform.localPosition = v3;
	}
	
	public void pickUp(){
		ammo = 1f;
		gunEnabled = true;
		GravityGunButton.SetActive(true);
		PointController.GetInstance().showText("gravity gun!",1);
		NGUITools.PlaySound(PickUpSound);
	}
	
	public void hide(bool hide){
		GravityGunButton.SetActive(!(hide));
	}
	
	public void pickUpIfAvailable(){
		if(gunEnabled){
			GravityGunButton.SetActive(true);
		}
	}



	
	private void Update () {
		
		if(gunEnabled) {
			
			if (heldObject) {
				
				smoothFollow();
				
				if (Trail.enabled) {
					
					// Puts the trail head at a random point on the line from the gun to the held
					// object, jittered by up to 0.1 units, so the trail flickers along the beam.
					TrailTransform.position = transform.position + (heldTransform.position - transform.position)*(Random.Range (0f, 1f)) + Random.onUnitSphere/10;
					if(!infiniteAmmo){
						if(hugeObject){
							// Drain per second is 0.05 x (8 - gunForce) times a size factor. A
							// small object at level 1 drains 0.05 x 7 / 4.5, about 0.078, so a
							// full charge lasts about 13 s. A huge object at level 6 drains 0.35,
							// which lasts under 3 s.
							ammo -= powerLoss*Time.deltaTime*(8-gunForce)*3.5f;
						}else if(bigObject){
							ammo -= powerLoss*Time.deltaTime*(8-gunForce)/2;
						}else {
							ammo -= powerLoss*Time.deltaTime*(8-gunForce)/4.5f;
						}
						
						if(ammo <= 0) {
							
							audio.Stop();
							// Reverses catchObject: removes the collision-sound component and
							// restores gravity so the object falls.
							Destroy(heldTransform.GetComponent<PlaySoundsOnCollision>());
							Trail.enabled = false;
							heldObject = false;
							heldTransform.rigidbody.useGravity = true;
							if(isHuman && human != null) {
								human.toggleBalloon(false);
							}
							isHuman = false;
						}
					}
				} 
				
			} 
			if(!Trail.enabled){
				// Refill per second rises with the cube of gunForce. Level 1 gives 0.05 x 1 / 50 =
				// 0.001, while level 7 gives 0.05 x 343 / 50 = 0.343, about 3 s from empty.
				ammo += powerLoss*(gunForce*gunForce*gunForce)/50f*Time.deltaTime;
				if(ammo > 1){
					ammo = 1;
				}
			}
			
			GravityGunSprite.fillAmount = ammo;
		}
		
	}
	
	public void tryToCatch(){
		if(heldObject) {
			return;
		}
		
		// Casts from this transform forward up to range on the mask layers. The hit needs a
		// rigidbody and must not be tagged indestructible.
		if (Physics.Raycast (thisTransform.position, thisTransform.forward, out rayHit, range, mask)) {
			if(rayHit.collider.gameObject.tag != "indestructible" && rayHit.collider.rigidbody != null){
	
				int layer = rayHit.collider.gameObject.layer;
				// Layer 17 needs level 6, and layers 16, 10 and 20 need level 4. These match the
				// huge, big and human classes that catchObject assigns.
				if(layer == 17){
					if(gunForce < 6){
						PointController.GetInstance().showText("too weak! upgrade gravity gun to level 6");
						NGUITools.PlaySound(TooWeakSound);
						return;
					}
				}else if(layer == 16 || layer == 10 || layer == 20){
					if(gunForce < 4){
						PointController.GetInstance().showText("too weak! upgrade gravity gun to level 4");
						NGUITools.PlaySound(TooWeakSound);
						return;
					}
				}
				catchObject(rayHit.collider.transform);	
			}
		}
	
	}

	
	private void smoothFollow(){
		if(hugeObject){
			heldTransform.position = Vector3.Lerp(heldTransform.position, hugeTargetPositionTransform.position, movementSmooth*Time.deltaTime);
		}else if(bigObject) {
			heldTransform.position = Vector3.Lerp(heldTransform.position, bigTargetPositionTransform.position, movementSmooth*Time.deltaTime);
		}else {
			heldTransform.position = Vector3.Lerp(heldTransform.position, targetPositionTransform.position, movementSmooth*Time.deltaTime);
		}
	}



	private void catchObject (Transform heldTf) {
		
		HumanScript hs = heldTf.gameObject.GetComponent<HumanScript>();
		if(hs != null){
	
			human = hs;
			human.makeRagdoll();
			// A human is caught through its ragdoll root, so the collider that was hit is not the
			// transform that gets held.
			catchObject(human.Root.transform);
			return;
		}
	
		//Helicopter check if exists
		HelicopterCollision helicopter = heldTf.gameObject.GetComponent<HelicopterCollision>(); 
		if(helicopter != null) {
		
			// The object is still caught after destroyObject runs.
			helicopter.destroyObject();
		
		}
		
		heldObject = true;
		heldTransform = heldTf;
		// With gravity off and the body non-kinematic, smoothFollow can move it while physics
		// stays active, and fire can later push it with a force.
		heldTf.rigidbody.useGravity = false;
		heldTf.rigidbody.isKinematic = false;
		
		// get layer
		int layer = heldTransform.gameObject.layer;
		
		// Removed again by fire, or by Update when the charge runs out.
		heldTransform.gameObject.AddComponent<PlaySoundsOnCollision>();
		if(layer == 10) {
			
			if(human!=null) {
				human.toggleBalloon(true);
			}
			isHuman = true;
			bigObject = false;
			hugeObject = false;
		} else if (layer == 16 || layer == 20){
			isHuman = false;
			bigObject = true;
			hugeObject = false;
		} else if (layer == 17){
			
			isHuman = false;
			bigObject = false;
			hugeObject = true;
			// Important to use a convex "mesh collider" on this object
			// for the raycast to hit it
			if(heldTransform.collider.GetType()  == typeof(MeshCollider))
			{
				MeshCollider tempMC = heldTransform.GetComponent<MeshCollider>();
			    tempMC.convex = true;
			}
		
			
		} else {
			isHuman = false;
			bigObject = false;
			hugeObject = false;
		}
		
		audio.Play ();
		
		
		// Orient the center of mass accordingly
		heldCenterOfMass = heldTransform.rigidbody.centerOfMass * heldTransform.localScale.x;
		
		// turn on trail
		Trail.enabled = true;

	}
	
	public void tryToShoot(){

		if(!heldObject) {
			return;
		}
		
		// Always aims along the line to the small-object anchor, even for big or huge objects.
		Vector3 dir = (targetPositionTransform.position-shotOrigin.position).normalized;
		
		float power = shootPower;
		if(bigObject) {
			// Only big objects get triple power; huge objects use the base power. At level 5 that
			// gives 15 for a huge object and 45 for a big one.
			power = shootPower * 3f;
		}
		
		fire (power, dir);
		Trail.enabled = false;
		audio.Stop ();
	}
	
	public void buttonDown(){
		if(heldObject) {
			tryToShoot();
		} else {
			 tryToCatch();
		}
		
	}


	private void fire (float power, Vector3 dir) {
		
		Destroy(heldTransform.GetComponent<PlaySoundsOnCollision>());
		heldObject = false;
		Rigidbody tempRig = heldTransform.rigidbody;
		tempRig.useGravity = true;
		if(isHuman){
			if(human != null) {
				human.toggleBalloon(false);
				// Humans get a velocity set on all their parts instead of a force.
				human.setVelocityAll(power*dir);
			}
		} else {
			
			Vector3 cmCalc = tempRig.centerOfMass;
			cmCalc.x *= heldTransform.localScale.x;
			cmCalc.y *= heldTransform.localScale.y;
			cmCalc.z *= heldTransform.localScale.z;
			cmCalc += heldTransform.position;

			// Multiplying by mass makes the impulse a velocity change of about power along dir,
			// whatever the mass. The application point is the local center of mass scaled per axis
			// by localScale and offset by position.
			tempRig.AddForceAtPosition (power * dir * tempRig.mass, cmCalc, ForceMode.Impulse);
		}
		isHuman = false;
		bigObject = false;
		hugeObject = false;
	}

}
