/*
 * Drives a Rigidbody enemy that stalks the target Transform. Each active frame, Update picks a
 * behaviour state: SlenderDecisions does this when isSlender is set, and the simpler distance
 * bands of MakeSomeDecisions do it otherwise. Update then steers by that state through Moving, and
 * FixedUpdate pushes the resulting desiredVelocity into the Rigidbody. Visibility is judged from
 * targetCamera's viewport plus a masked linecast to the target, and it gates both the sighted
 * sound and whether a teleport may happen. Teleports cast a ray down onto an object named Terrain
 * or map, and they refuse to land where the camera would see the enemy unless canAppear is set.
 * ReduceDistance tightens ranges, speed and teleport timing on each call.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class NPCMovement : MonoBehaviour
{
	/// <summary>
	/// Current behaviour. SlenderDecisions or MakeSomeDecisions rewrites it every active frame,
	/// each successful teleport sets it to FreeRoam, and the switch in Update reads it.
	/// </summary>
	public NPC myState = NPC.Idle;
	public Transform target;
	
	private Transform myTransform;             //Transform caching is faster than calling transform directly

	private Rigidbody myRigidbody;
	private Vector3 desiredVelocity = new Vector3(0,0,0);

	public float moveSpeed = 2f;
	public float walkSpeed = 2f;
	public float runSpeed  = 3.5f;
	public float turnSpeed = 2f;
	public bool isGrounded = false;
	public float rayDistance = 5f;
	public float minimumRange = 4f;
	public float maximumRange = 30f;
	public bool isNpcChasing = true;
	/// <summary>
	/// Squares of the ranges, so distances can be compared with sqrMagnitude. Start and
	/// activateEnemy fill them, and ReduceDistance refreshes minimumRangeSqr.
	/// </summary>
	private float minimumRangeSqr;
	private float maximumRangeSqr;
	public float freeRoamTimerMax = 5f;
	public float freeRoamTimerMaxRange = 1.5f;
	public float offScreenDot = 0.8f;
	public bool isSlender = true;
	/// <summary>
	/// Length of the current free-roam leg, re-rolled each time freeRoamTimer passes it. With the
	/// defaults it is 5 ± 1.5, so between 3.5 and 6.5 seconds.
	/// </summary>
	private float freeRoamTimerMaxAdjusted = 5f;
	private float increaseSpeedAmount = 0.15f;
	public float visibilityRange = 37f;
	public float instaKillRange = 4f;
	public float baseDamageRange = 25f;
	public float rearDamageRange = 15f;

	public bool rearDamageEnabled = true;

	/// <summary>
	/// Seconds spent on the current free-roam direction. Start sets it to 1000, so the first
	/// FreeRoam frame picks a direction at once.
	/// </summary>
	private float freeRoamTimer;
	private Vector3 calcDir;

	/// <summary>
	/// Start replaces this with maximumRange * 1.25, which is 37.5 with the default maximumRange of
	/// 30.
	/// </summary>
	private float noticeRange = 60f;
	
	public bool isVisible = false;
	public bool hasPlayedSeenSound;
	/// <summary>
	/// Step used by ReduceDistance, set in Start to (maximumRange - 2) / 6. With defaults that is
	/// about 4.67, so minimumRange goes 30, 25.3, 20.7, 16, 11.3, 6.7, 2 and then stops shrinking.
	/// </summary>
	private float reduceDistanceAmount;
	
	
	private float teleportMinDistance;
	private float teleportMaxDistance;
	private float teleportChance;
	private float teleportTime;
	private float teleportChanceIncrease;
	private float teleportTimeDecrease;
	private float teleportMaxDistanceDecrease;

	private float nextFreeRoamCheck;
	private float timeBetweenFreRoamChecks;

	public enum NPC
	{
		Idle,
		FreeRoam,
		Chasing,
		RunningAway,
		FinalChasing,
		Trap,
		SignIdle,
		MaxChasing
	}
	
	public AudioClip enemySightedSound;
	
	

	/// <summary>
	/// True only when the enemy is inside the full viewport, within visibilityRange and has a clear
	/// line to the target. isVisible is a looser test that ignores the vertical viewport bounds and
	/// uses maximumRange + 1 as its limit.
	/// </summary>
	public bool isRealyVisible;
	
	
	/// <summary>
	/// Distance to the target, clamped to at least 1 by setCurrentDistance. The visibility checks
	/// read this cached value, which is refreshed at the end of each active Update and after each
	/// successful teleport.
	/// </summary>
	public float         currentDistance;
	

	private Renderer myRenderer;
	
	private float visibilityRangeSqr,       instaKillRangeSqr,       baseDamageRangeSqr,       rearDamageRangeSqr,currentDistanceSqr;

	private Color myColor;
	
	private float lastSeenTime;
	private float nextSeenMinimumTime;
	private float activeTime;
	
	public bool isActive;
	
	public LayerMask mask;
	
	
	
	/// <summary>
	/// Time at which isRealyVisible last switched from false to true; SlenderDecisions compares it
	/// with timeToMaxChasing.
	/// </summary>
	public float becameVisibleTime;
	public float timeToMaxChasing ;
	private float timeToMaxChasingDecrease;
	
	public Camera targetCamera;


	void Start()
	{
		myRenderer = GetComponent<MeshRenderer>();
		reduceDistanceAmount =(maximumRange - 2) / 6;
		
		hasPlayedSeenSound = false;
		myTransform = transform;
		myRigidbody = rigidbody;
		myRigidbody.freezeRotation = true; 
		
		
		freeRoamTimer = 1000;
		
		visibilityRangeSqr = visibilityRange * visibilityRange;
		instaKillRangeSqr = instaKillRange * instaKillRange;
		baseDamageRangeSqr = baseDamageRange * baseDamageRange;
		rearDamageRangeSqr =rearDamageRange * rearDamageRange;
		teleportMinDistance = minimumRange;
		teleportMaxDistance = 30f;
		teleportTime = 10f;
		teleportTimeDecrease = 2f;
		teleportMaxDistanceDecrease = 4f;
		teleportChance = 0.2f;
		teleportChanceIncrease = 0.15f;
		lastSeenTime = 0;
		nextSeenMinimumTime = 0;
		rearDamageEnabled = true;
		noticeRange = maximumRange * 1.25f;
		activeTime = Time.time + 10+Random.value * 20;
		
		isActive = false;
		
		
		minimumRangeSqr = minimumRange * minimumRange;
		maximumRangeSqr = maximumRange * maximumRange;
		
		
		// The enemy starts hidden, with no collider and no gravity. activateEnemy restores the
		// collider and gravity, but only setIluminate, called after a teleport, turns the renderer
		// back on.
		myRenderer.enabled = false;
		collider.enabled = false;
		rigidbody.useGravity = false;
		
		
		// This runs after minimumRangeSqr was computed, so activateEnemy below recomputes both
		// squares. Until ReduceDistance runs, minimumRange equals maximumRange.
		minimumRange = maximumRange;
		
		timeToMaxChasingDecrease = 0.25f;
		
		// isActive was just set to false, so the guard in activateEnemy lets this call through.
		activateEnemy();
	}

	public bool IsActive
	{
		get
		{
			return isActive;
		}
		// Sets only the flag. Collider, gravity, renderer and the teleport schedule stay as they
		// were, unlike in activateEnemy and DesactivateEnemy.
		set
		{
			isActive = value;
		}
	}

	public void activateEnemy()
	{
		if (isActive==true)
			return;
		Debug.Log ("NPC. activate enemy" + Time.time);
		isActive = true;
		collider.enabled = true;
		rigidbody.useGravity = true;
		
		// Cancelling first keeps a single RegularTeleport repeat running; its period is
		// teleportTime, which is 10 seconds after Start.
		CancelInvoke("RegularTeleport");
		InvokeRepeating("RegularTeleport",teleportTime,teleportTime);
			
        minimumRangeSqr = minimumRange * minimumRange;
		maximumRangeSqr = maximumRange * maximumRange;
        // Initial placement at a random point with up to 20 tries. canDisappear true skips the
        // current-visibility gate, and canAppear false rejects spots the camera would see.
        CustomTeleportEnemy(false,true,false,true,20);
	}
	
	public void DesactivateEnemy()
	{
		if (isActive==false)
			return;
		Debug.Log ("NPC.desactivate" + Time.time);
		isActive = false;
		myRenderer.enabled = false;
		collider.enabled = false;
		rigidbody.useGravity = false;
		
		CancelInvoke("RegularTeleport");
		
	}
	
	public void TeleportEnemy()
	{
		Debug.Log ("NPC.teleport");
		CheckIfVisible();
		
		if (! isRealyVisible && !isVisible)
		{
			float calcDistance = (target.position - myTransform.position).sqrMagnitude;
			
			// The 25 is added to the squared range, so with maximumRange 30 the cutoff is
			// sqrt(925), about 30.4 units.
			if (calcDistance > maximumRangeSqr + 25)
			{
				// r lies between teleportMinDistance and teleportMinDistance +
				// teleportMaxDistance.
				float r = teleportMinDistance + Random.value * (teleportMaxDistance);
				
				if (r < teleportMinDistance)
					r= teleportMinDistance;
				
				// Random.Range with int bounds excludes the upper bound, giving 0 or 1. That
				// result is mapped to -1 or 1 to pick the target's left or right side.
				int i = Random.Range (0,2);
				if (i == 0)
					i=-1;
				
				Vector3 calcDir = target.position + i * target.right *  r ;
				// The point is lifted high, so the downward raycast in tryTeleportInPlace starts
				// above the ground under it.
				calcDir.y = 5000;
				
                tryTeleportInPlace(calcDir,false);
			}
		}
		
	}

	public void RegularTeleport ()
	{
        // Inside noticeRange the method carries on only with probability teleportChance; beyond
        // noticeRange it always carries on.
        if ((currentDistance < noticeRange) && (Random.value > teleportChance))
        {
            return;
        }
        float decisionValue = Random.value;
        Debug.Log ("NPC.regular teleport: " + decisionValue);
	}
	
	
	public bool TeleportInFront(float nearRange, float farRange,bool canAppear,bool canDisappear)
	{
		CheckIfVisible();
		
		// canDisappear lets the enemy jump even while it is seen; otherwise it moves only while
		// unseen.
		if ((isRealyVisible == false && isVisible == false) || canDisappear == true)
		{
			Vector3 calcDir = target.position;
			
			// The candidate lies straight ahead of the target, a random distance between nearRange
			// and farRange. The downward ray starts from that point, not from high above.
			calcDir += target.forward * (nearRange+Random.value * (farRange - nearRange));
			
			return tryTeleportInPlace(calcDir,canAppear);
		}
		return false;
	}
	
	public bool tryTeleportInPlace (Vector3 pos, bool canAppear)
	{
		RaycastHit hit;
		
		// The ray has no length limit, and the first hit must be an object named Terrain or map,
		// otherwise the spot is rejected.
		if (Physics.Raycast (pos,-Vector3.up ,out hit)) {
			if ( hit.collider.gameObject.name == "Terrain" || hit.collider.gameObject.name == "map"  )
			{
				// Lifted 0.05 above the hit point.
				Vector3 calcHit = hit.point + new Vector3 ( 0,0.05f,0);
				
				
				if  ( ! CheckIfWillBeVisible(calcHit) || canAppear == true)
				{
					myTransform.position = calcHit;
					// Distance and renderer state are updated at once, so visibility and
					// illumination match the new spot before the next Update.
					setCurrentDistance();
					
					myState = NPC.FreeRoam;
					setIluminate();
					return true;
				}
			}
		}
		
		return false;
	}
	
	
	public bool Teleport360( bool canDisappear, bool canAppear, int maxTries)
	{
		CheckIfVisible();
		if ((isRealyVisible == false && isVisible == false) || canDisappear == true)
		{
			for (int i=0;i<maxTries;i++)
			{
				// Random yaw, so the candidate lies on a circle of radius minimumRange around the
				// target, raised to height 5000 for the downward raycast.
				Quaternion rot = Quaternion.Euler(0, Random.Range(0f, 359.9f), 0);
				
				Vector3 calcDir2 = rot*target.forward;
				calcDir2 *=minimumRange;
				calcDir2 += target.position;
				calcDir2.y = 5000;
				
				if(tryTeleportInPlace(calcDir2,canAppear))
					return true;
			}
			
		}
		return false;
	}
	public bool RandomTeleportEnemy(bool canAppear,bool canDisappear, int maxTries)
	{
		CheckIfVisible();
		if ((isRealyVisible == false && isVisible == false) || canDisappear == true)
		{
			// Sampling box in world space: x from -180 to 180, z from -170 to 170, with rays cast
			// down from height 1000.
			Vector3 testPos = new Vector3(-180,0,-170);
			Vector3 testPos2 = new Vector3(180,0,170);
			Vector3 calcPos =new Vector3(0,1000,0);
			
			for (int i=0;i<maxTries;i++)
			{
				calcPos.x =  testPos.x + Random.value * (testPos2.x-testPos.x);
				calcPos.z = testPos.z + Random.value * (testPos2.z-testPos.z);
				
				// The exclusion circle is measured from the world origin, not from the target, and
				// a rejected sample still uses up one of maxTries.
				if ((calcPos.x*calcPos.x + calcPos.z*calcPos.z) < minimumRangeSqr)
				{
					continue;
				}
				
				if(tryTeleportInPlace(calcPos, canAppear))
					return true;
				
				
			}
			
		}
		return false;
	}
	
	public bool CustomTeleportEnemy(bool canAppear, bool canDisappear, bool is360, bool isRandom, int maxTries)
	{
		// is360 wins when both flags are set; with neither flag, nothing moves and false is
		// returned. Note the argument order: Teleport360 takes canDisappear first, while
		// RandomTeleportEnemy takes canAppear first.
		if (is360)
		{
			return Teleport360( canDisappear,  canAppear, maxTries);
		}
		else if (isRandom)
		{
			return RandomTeleportEnemy(canAppear ,canDisappear,  maxTries);
            
		}
		return false;
	}
	
	
	private void SlenderDecisions()
	{
		// Refreshes isVisible and isRealyVisible from the cached currentDistance before the state
		// is chosen.
		CheckIfVisible();
		if (isVisible)
		{
			if (currentDistance > maximumRange)
			{
				if (currentDistance > noticeRange)
				{
					myState = NPC.FreeRoam;
					
				}
				if (myState != NPC.MaxChasing)
					myState = NPC.Chasing;
                
			}
			else if (isPathToTargetClear( ) &&myState != NPC.SignIdle)
			{
				if (myState != NPC.MaxChasing)
				 {
                    myState = NPC.Idle;
				 }
					float vulnerability = baseDamageRange / currentDistance;
					if (isRealyVisible == false)
					{
						vulnerability *= 0.6f;
					}
				 
            }
           
		}
		
		// This block runs after the one above. When the enemy is not fully visible, it reassigns
		// the state by distance, so the choices made above last only while isRealyVisible is true.
		if (isRealyVisible)
		{
			
			// The sighted sound plays once per sighting, and only after the enemy has been out of
			// full view for at least nextSeenMinimumTime. lastSeenTime is refreshed every visible
			// frame, so if a sighting ends at t=20 with a gap of 3, the sound can play again from
			// t=23.
			if ((hasPlayedSeenSound == false) && (lastSeenTime + nextSeenMinimumTime) < Time.time )
			{
				Debug.Log ("NPC. SEEN SOUND ! ");
                AudioSource.PlayClipAtPoint(enemySightedSound, target.position);
				hasPlayedSeenSound = true;
				
				nextSeenMinimumTime = 1 + Random.value * 6;
				
			}
			
			lastSeenTime = Time.time;
            
			// Staying in full view longer than timeToMaxChasing switches the state to MaxChasing.
			// becameVisibleTime resets only when visibility is regained.
			if (becameVisibleTime + timeToMaxChasing < Time.time) 
			{
				myState = NPC.MaxChasing;
			}
		}
		else
		{
			// Outside full view, the enemy roams beyond noticeRange, chases between minimumRange
			// and noticeRange, and stands still when closer. MaxChasing is kept in every case
			// except the roam case.
			if (currentDistance >noticeRange)
			{
				myState = NPC.FreeRoam;
			}
			else if (currentDistance > minimumRange) 
			{
				
				if (myState != NPC.MaxChasing)
				     myState = NPC.Chasing ;
			}
			else if (myState != NPC.MaxChasing)
			{
				myState = NPC.Idle;
			}
			
			
			hasPlayedSeenSound = false;
		}
	}
	
	
	public bool isPathToTargetClear()
	{
		return isPathFromPositionClear(myTransform.position);
	}
	public bool isPathFromPositionClear(Vector3 pos)
	{
		pos.x += 0.2f;
		Vector3 direction = target.position;
		RaycastHit hitInfo;
		
		// The path counts as clear only if the first collider in mask hit along the segment has
		// the same GameObject name as the target. No hit at all counts as not clear.
		if (Physics.Linecast (pos , direction,out hitInfo, mask)) {
			Debug.DrawLine(pos, direction, Color.green);
			if (hitInfo.collider.gameObject.name == target.name)
			{
				print ("NPC path clear");
				return true;
			}
		}
		print ("NPC path not clear");
		return false;
	}
	
	
	/// <summary>
	/// Per call, with the defaults: teleportTime 10 → 8, 6, 4, 2, then stays at 2; teleportMaxDistance
	/// 30 → 26, 22 …; teleportChance 0.2 → 0.35, 0.5 …. TeleportEnemy is then rescheduled with the
	/// new period.
	/// </summary>
	public void ReduceDistance()
	{
		if (minimumRange > 4)
		{
			minimumRange -= reduceDistanceAmount;
		}
		
		minimumRangeSqr = minimumRange*minimumRange;
		moveSpeed += increaseSpeedAmount;
		timeToMaxChasing -= timeToMaxChasingDecrease;
		teleportChance += teleportChanceIncrease;
		teleportMinDistance = minimumRange;
		teleportMaxDistance -= teleportMaxDistanceDecrease;
		if (teleportTime > teleportTimeDecrease)
			teleportTime -= teleportTimeDecrease;

		
		CancelInvoke("TeleportEnemy");
		
		InvokeRepeating("TeleportEnemy",teleportTime,teleportTime);
	}
	public bool CheckIfWillBeVisible(Vector3 newPosition)
	{
		Vector3 calcVec = targetCamera.WorldToViewportPoint(newPosition);
		
		// Viewport test: x and y in 0..1 and z not negative, meaning the point is on screen and in
		// front of the camera.
		if ( calcVec.x >= 0 && calcVec.x <= 1 && calcVec.y >= 0 && calcVec.y <= 1 && calcVec.z >= 0 ) {
			if (isPathFromPositionClear(newPosition))
			{		
				if ((newPosition - target.position).magnitude < visibilityRange)
				{	
					return true;
				}
			}
		}
		return false;
	}
	private void CheckIfVisible()
	{
		isVisible = false;
		
		Vector3 calcVec = targetCamera.WorldToViewportPoint(myTransform.position);
		
		// Loose test using only the horizontal viewport bounds, with maximumRange + 1 as the
		// distance limit.
		if ( calcVec.x >= 0 && calcVec.x <= 1 && calcVec.z >= 0 && currentDistance  <= maximumRange + 1 )
		{
			if (isPathToTargetClear())
				isVisible = true;
		}
		
		
		
		if ( calcVec.x >= 0 && calcVec.x <= 1 && calcVec.y >= 0 && calcVec.y <= 1 && calcVec.z >= 0 && currentDistance <= visibilityRange && isPathToTargetClear()) {
			
			// The start of a sighting is stamped only on the false-to-true transition, so the
			// MaxChasing timer measures an unbroken sighting.
			if (isRealyVisible == false)
			{
				becameVisibleTime = Time.time;
			}
			
			isRealyVisible = true;
			
		} else {
			isRealyVisible = false;
		}
		
		
	}
	
	
	void Update()
	{
		
		if (isActive)
		{
			if (isSlender)
			{
				SlenderDecisions();
			}
			else
			{
				MakeSomeDecisions();
			}
			
				
			// Trap, SignIdle and FinalChasing have no case, so desiredVelocity keeps its last
			// value in those states.
			switch(myState)
			{
				
				case NPC.Idle:
					myTransform.LookAt(target);
					moveSpeed = 2;
					// Horizontal velocity is zeroed but the current vertical speed is kept, since
					// FixedUpdate writes this whole vector into the Rigidbody.
					desiredVelocity = new Vector3 (0,myRigidbody.velocity.y,0);
					break;
					
				case NPC.FreeRoam:
					
					moveSpeed = walkSpeed;
					freeRoamTimer += Time.deltaTime;
					
					if (freeRoamTimer > freeRoamTimerMaxAdjusted)
					{
						freeRoamTimer =0;
						freeRoamTimerMaxAdjusted = freeRoamTimerMax + Random.Range (-freeRoamTimerMaxRange ,freeRoamTimerMaxRange);
						
						// Random.onUnitSphere with y zeroed gives a horizontal direction of length
						// at most 1; Moving uses it only as a look direction.
						calcDir = Random.onUnitSphere;
						calcDir.y=0;
					}
						Moving(calcDir);
					
					break;
				case NPC.Chasing:
					moveSpeed = walkSpeed;
					Moving(  (target.position - myTransform.position).normalized );
					break;
					
				case NPC.RunningAway:
					
					// Moves directly away from the target, leaving moveSpeed at its current value.
					Moving(  (myTransform.position - target.position).normalized );
					break;
				case NPC.MaxChasing:
					moveSpeed = runSpeed;
					Moving(  (target.position - myTransform.position).normalized );
					
					break;
			}
			
			// Refreshed after movement, so the next frame's visibility tests use this frame's
			// position.
			setCurrentDistance();
		}
		
	}
	
	
	
	public void setCurrentDistance()
	{
		currentDistance =  (myTransform.position - target.position).magnitude ;
		
		// The clamp keeps baseDamageRange / currentDistance in SlenderDecisions bounded, at most
		// 25 with defaults.
		if (currentDistance < 1)
			currentDistance = 1;
	}
	
	public void setIluminate()
	{
		// The enemy is shown only inside visibilityRange; with defaults the renderer is off at 37
		// units or more.
		if (currentDistance>= visibilityRange)
		{
			myRenderer.enabled = false;
		}
		else
		{
			myRenderer.enabled = true;
			
			float renderStrength = 1.5f * (visibilityRange - currentDistance )  / (visibilityRange-10) ;
			
			
			if (renderStrength > 1.5)
				renderStrength = 1.5f;
		}
	}
	
	
	void MakeSomeDecisions()
	{
		
		float calcDistance = (target.position - myTransform.position).sqrMagnitude;
		
		// Bands by squared distance: beyond maximumRange, under minimumRange, or in between. In
		// each band, isNpcChasing chooses approach or flight.
		if ( calcDistance > maximumRangeSqr)
		{
			if (isNpcChasing)
				myState = NPC.Chasing;
			else
				myState = NPC.FreeRoam;
		}
		else if (calcDistance < minimumRangeSqr)
		{
			if (isNpcChasing)
				myState = NPC.Idle;
			else
				myState = NPC.RunningAway;
		}
		else
		{
			if (isNpcChasing)
				myState = NPC.Chasing;
			else
				myState = NPC.RunningAway;
		}
		
	}
	
	void Moving(Vector3 lookDirection)
	{
		RaycastHit hit;
		
		float shift = 0.75f;
		
		// Two feelers start 0.75 units to either side of the centre and probe forward up to
		// rayDistance.
		Vector3 calcRight = myTransform.position - myTransform.right*shift;
		
		Vector3 calcLeft = myTransform.position + myTransform.right*shift;
		
		if (Physics.Raycast (calcRight, myTransform.forward, out hit, rayDistance)) {
			
			if (hit.collider.gameObject.name != "Terrain" && hit.collider.gameObject.name != "map"){
				
				Debug.DrawLine(calcRight, hit.point, Color.red);
				// Adding the hit normal scaled by 20 lets the surface facing dominate the look
				// direction, steering away from the obstacle. Only one feeler is used per frame:
				// the second is checked only when the first misses.
				lookDirection += hit.normal*20;
				
			}
			
			
		}
		else if (Physics.Raycast (calcLeft, myTransform.forward, out hit, rayDistance)) {
			if (hit.collider.gameObject.name != "Terrain" && hit.collider.gameObject.name != "Player"){
				
				Debug.DrawLine(calcLeft, hit.point, Color.red);
				lookDirection += hit.normal*20;
			}
		}
		else
		{
			Debug.DrawRay(calcRight, myTransform.forward * rayDistance, Color.yellow);
			Debug.DrawRay(calcLeft, myTransform.forward * rayDistance, Color.yellow);
		}
		
		
		// Below about 1.32 units per second (1.75 squared), the enemy is turned toward its right.
		if (myRigidbody.velocity.sqrMagnitude < 1.75)
		{
			lookDirection += myTransform.right*20;
		}
		
		
		Quaternion rot = Quaternion.LookRotation(lookDirection);
		// Slerp by turnSpeed * deltaTime turns a fraction of the remaining angle each frame, about
		// 3.3% with turnSpeed 2 at 60 frames per second.
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, turnSpeed * Time.deltaTime);
		
		// Within instaKillRange desiredVelocity is not updated, so the last velocity carries on.
		if (currentDistance > instaKillRange)
		{
			desiredVelocity = myTransform.forward * moveSpeed;
		}
		
	}
	
	
	void FixedUpdate()
	{
		// Overwrites the Rigidbody velocity on each physics step, including its y part; Idle
		// carries the current y over so falling continues.
		myRigidbody.velocity = desiredVelocity;
		
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Ground contact is tracked by collider name only: Floor, Terrain or map.
		if ( collision.collider.gameObject.name == "Floor" || collision.collider.gameObject.name == "Terrain"  || collision.collider.gameObject.name == "map")
			isGrounded = true;
	}
	
	void OnCollisionStay(Collision collision)
	{
		
		if ( collision.collider.gameObject.name == "Floor" || collision.collider.gameObject.name == "Terrain"  || collision.collider.gameObject.name == "map")
			isGrounded = true;
		
	}
	void OnCollisionExit(Collision collision)
	{
		if ( collision.collider.gameObject.name == "Floor" || collision.collider.gameObject.name == "Terrain"  || collision.collider.gameObject.name == "map")
			isGrounded = false;
	}
}
