/*
 * Orbits a third-person camera around lookAtPoint. Touch gestures go to processSwipe, which
 * averages recent drag deltas into a yaw (rotationX) and a pitch (rotationY), turns lookAtPoint to
 * those angles and places the camera behind it. Each Update, when not touching, slowComeback eases
 * the angles back toward the heading of rotateAroundTransform. After game over,
 * slowComebackRagdoll follows at ragdollDistance instead. All the placement methods share one
 * rule: cast a ray backwards from lookAtPoint and, on a hit, put the camera half a unit in front
 * of the hit, otherwise at the full distance. The raycast is skipped when alwaysRaycast is off and
 * low quality is selected. makeGiant and makeMini scale every one of these distances.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveCamera3rdPerson : MonoBehaviour {

	/// <summary>
	/// Awake overwrites these with 0.2 and 0.15 degrees per pixel.
	/// </summary>
	private float sensitivityX = 1f;
	private float sensitivityY = 1f;

	public float minimumX = -360F;
	public float maximumX = 360F;

	public float minimumY = -30F;
	public float maximumY = 30F;

	public Vector3 current_rotation;
	public float rotationX;
	public float rotationY;

	private float prevRotationX;
	private float prevRotationY;

	private EasyTouch easyTouch;
	private List<Gesture> gestures;

	public Vector3 currentSpeed;
		
	public float damping = 1;
	public float followDamping = 8;
	public float constantDistance = 2.25f;
	public float ragdollDistance = 4f;
	public float movementSmooth = 21f;
	public float rotationSmooth = 50f;
	
	public Transform camTransform;
	public Vector3 desiredVelocity;

	public Vector2 desiredRotationDiff;

	private Vector2 joysticMove;
	public bool isGrounded;

	public bool isPC = false;


	private Vector2 position;
	private Vector2 deltaPosition;
	private List<Vector2> deltaPositions;
	/// <summary>
	/// Size of the moving window of drag deltas that processSwipe averages.
	/// </summary>
	private int maxPositions;
	private Vector2 avgDeltaPosition;

	public bool isTouching;
	public bool isMoving;
	public bool slowComebackY;
	public bool slowComebackX;
	public bool slowComebackSpeedRelated;

	private float startRotationX;
	private float startRotationY;
	public Transform rotateAroundTransform;
	public bool alwaysRaycast = true;

	public Attack attack;

	public Transform lookAtPoint;
	public bool goatInside;
	private bool raycastsAllowed;
	public LayerMask mask;
	private RaycastHit hit;
	private float shortDistance = 0.7f;
	private float shortRagdollDistance = 1.3f;

	void Awake () {
		desiredVelocity = Vector3.zero;
		Screen.showCursor = false;
		current_rotation = transform.rotation.eulerAngles;
		
		startRotationX = camTransform.localRotation.eulerAngles.y;
		startRotationY = camTransform.rotation.eulerAngles.x;
		
		rotationX = camTransform.rotation.eulerAngles.y;
		rotationY = camTransform.localRotation.eulerAngles.x;

		// Needs a scene object named "joystick" with an EasyTouch component, whose reserved areas
		// IsTouchReservedArea reads.
		easyTouch = GameObject.Find("joystick").GetComponent<EasyTouch>();
		gestures = new List<Gesture>();

		desiredVelocity = Vector3.zero;	
		joysticMove = Vector2.zero;

		sensitivityX = 0.2f;
		sensitivityY = 0.15f;
		
		deltaPositions = new List<Vector2>();
		maxPositions = 6;
		avgDeltaPosition = Vector2.zero;

		attack = gameObject.GetComponent<Attack>();

		// These override the values read above, so the pitch starts from the camera's world
		// rotation.
		rotationX = camTransform.rotation.eulerAngles.y;
		rotationY = camTransform.rotation.eulerAngles.x;

		// Places the camera at startup. It reads attack, so it must come after the attack lookup.
		// It also leaves a zero delta in the window until the first touch is released.
		processSwipe(Vector2.zero);

		// With no saved QUALITY, or a value of "NEW_LOW", the raycast only runs when alwaysRaycast
		// is set.
		string useShadow = "NEW_LOW";
		if(PlayerPrefs.HasKey("QUALITY")){
			useShadow = PlayerPrefs.GetString("QUALITY");
		}
		if(useShadow == "NEW_LOW"){
			raycastsAllowed = false;
		}else{
			raycastsAllowed = true;
		}
	}
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();

		current_rotation = camTransform.rotation.eulerAngles;
		// After game over the ragdoll follow runs every frame, even while touching.
		if(!isTouching && !attack.gameOver){
			slowComeback();
		}
		if(attack.gameOver){
			slowComebackRagdoll();
		}
	}
	public void makeGiant(){
		// The parent is scaled by 4 and mass by 64 (4 cubed). Every camera distance and the follow
		// speed are scaled by 4 too, so the framing keeps its proportions.
		transform.parent.localScale = transform.parent.localScale * 4;
		ragdollDistance *= 4;
		constantDistance  *= 4;
		shortDistance *= 4;
		shortRagdollDistance *= 4;
		movementSmooth *= 4;
		camTransform.localPosition = camTransform.localPosition * 4;
		rigidbody.mass = rigidbody.mass * 4 * 4 * 4;
	}
	public void makeMini(){
		transform.parent.localScale = transform.parent.localScale * .33f;
		ragdollDistance *= .33f;
		constantDistance  *= .33f;
		shortDistance *= 0.33f;
		shortRagdollDistance *= 0.33f;
		movementSmooth *= 0.33f;
		camTransform.localPosition = camTransform.localPosition * 0.33f;
		rigidbody.mass = rigidbody.mass * 0.05f;
	}
	/// <summary>
	/// Fixes the pitch at 10 degrees and snaps the camera once to ragdoll distance.
	/// </summary>
	public void switchToRagdoll(Quaternion baseRotation){
		rotationY = 10;
		lookAtPoint.rotation = Quaternion.Euler(rotationY, rotationX, 0);
		snapUpdateRagdollCamera();
	}

	public void slowComeback(){
		// Each frame the target angles are read again: yaw from the followed transform, pitch from
		// the camera's current world pitch.
		startRotationX = rotateAroundTransform.eulerAngles.y;
		startRotationY = camTransform.rotation.eulerAngles.x;
		
		float comebackDamping = damping;
		if(isMoving && !isTouching){
			comebackDamping = followDamping;
		}
		if(slowComebackX || isMoving){
			if(rotationX != startRotationX){
				float conditionRotationSpeed = 1f;
				// Within 15 degrees the easing is sped up. For example, a 5-degree gap gives a
				// factor of 3, so with damping 1 at 0.02 s per frame t = 0.06. LerpAngle clamps t
				// to 1, so a tiny gap closes at once. The gap is a raw difference, so 355 against
				// 5 counts as 350.
				if(Mathf.Abs(rotationX - startRotationX) < 15){
					conditionRotationSpeed = Mathf.Abs(15 / (rotationX - startRotationX));
				}
				rotationX = Mathf.LerpAngle(rotationX, startRotationX, Time.deltaTime * comebackDamping * conditionRotationSpeed);
				lookAtPoint.rotation = Quaternion.Euler(startRotationY, rotationX, 0);
			}
		}

		if(slowComebackY || attack.gameOver){
			if(rotationY != startRotationY){
				float conditionRotationSpeed = 1f;
				// Pitch always uses the base damping at one fifth of its strength, never
				// followDamping.
				rotationY = Mathf.LerpAngle(rotationY, startRotationY, Time.deltaTime * damping * 0.2f * conditionRotationSpeed);
				lookAtPoint.rotation = Quaternion.Euler(rotationY, rotationX, 0);
			}
		}
		snapUpdateCamera();
		if (rotationX > 360)
			rotationX -= 360;
		if (rotationX < 0)
			rotationX += 360;
	}


	public void snapUpdateRagdollCamera(){
		Vector3 position = lookAtPoint.position;
		// Casts ragdollDistance + 0.5 backwards. On a hit the camera sits 0.5 in front of the hit
		// point. When the target is inside but raycasts are off, the shorter ragdoll distance is
		// used.
		if(alwaysRaycast || goatInside){
			if(alwaysRaycast || raycastsAllowed){
				if(Physics.Raycast(position, -lookAtPoint.forward, out hit, ragdollDistance+.5f, mask)){
					position = hit.point + (lookAtPoint.forward*0.5f);
				}else{
					position -= lookAtPoint.forward*ragdollDistance;
				}
			}else{
				position -= lookAtPoint.forward*shortRagdollDistance;
			}
		}else{
			position -= lookAtPoint.forward*ragdollDistance;
		}
		camTransform.position = position;
		camTransform.LookAt(lookAtPoint);
		
		// The angles are read back from the transforms so the next swipe or comeback starts from
		// where the camera really is.
		rotationX = camTransform.rotation.eulerAngles.y;
		rotationY = lookAtPoint.rotation.eulerAngles.x;
	}
	public void snapUpdateCamera(){
		Vector3 position = lookAtPoint.position;
		if(alwaysRaycast || goatInside){
			if(alwaysRaycast || raycastsAllowed){
				if(Physics.Raycast(position, -lookAtPoint.forward, out hit, constantDistance+.5f, mask)){
					position = hit.point + (lookAtPoint.forward*0.5f);
				}else{
					position -= lookAtPoint.forward*constantDistance;
				}
			}else{
				position -= lookAtPoint.forward*shortDistance;
			}
		}else{
			position -= lookAtPoint.forward*constantDistance;
		}
		camTransform.position = position;
		camTransform.LookAt(lookAtPoint);

		rotationX = camTransform.rotation.eulerAngles.y;
		rotationY = lookAtPoint.rotation.eulerAngles.x;
	}
	public void slowComebackRagdoll(){
		Vector3 position = lookAtPoint.position;
		if(alwaysRaycast || goatInside){
			if(alwaysRaycast || raycastsAllowed){
				if(Physics.Raycast(position, -lookAtPoint.forward, out hit, ragdollDistance+.5f, mask)){
					position = hit.point + (lookAtPoint.forward*0.5f);
				}else{
					position -= lookAtPoint.forward*ragdollDistance;
				}
			}else{
				position -= lookAtPoint.forward*shortRagdollDistance;
			}
		}else{
			position -= lookAtPoint.forward*ragdollDistance;
		}
		// Moves movementSmooth × deltaTime of the gap each frame, for example 21 × 0.02 = 0.42 of
		// it.
		camTransform.position = Vector3.Lerp(camTransform.position, position, movementSmooth * Time.deltaTime);
		if(isTouching){
			camTransform.LookAt(lookAtPoint);
			
			rotationX = camTransform.rotation.eulerAngles.y;
			rotationY = lookAtPoint.rotation.eulerAngles.x;
		}else{
			SmoothLookAt();
		}

	}


	private void SmoothLookAt () {
		// With rotationSmooth 50 at 0.02 s per frame, t reaches 1, and Quaternion.Lerp clamps t,
		// so the rotation snaps at that frame rate.
		Quaternion rotation = Quaternion.LookRotation (lookAtPoint.position - camTransform.position, Vector3.up);
		camTransform.rotation = Quaternion.Lerp (camTransform.rotation, rotation, rotationSmooth * Time.deltaTime);
		
	
		
		rotationX = camTransform.rotation.eulerAngles.y;
		rotationY = lookAtPoint.rotation.eulerAngles.x;
	}

	/// <summary>
	/// A gesture is matched by its start position, not by reference, so later events of the same
	/// touch are recognised.
	/// </summary>
	private bool ifGestureExists(Gesture gesture){
		if(gestures == null)
			return false;
	
		if(gestures.Count < 1)
			return false;
		
		foreach(Gesture g in gestures){
			if(g.startPosition == gesture.startPosition){
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks the three EasyTouch reserved-area lists in turn and stops at the first hit. GUI and
	/// virtual rects have y counted from the top, so they are flipped first. For example, on a
	/// 1080-pixel-high screen a rect at y 0 with height 100 becomes y 980.
	/// </summary>
	public bool IsTouchReservedArea(Vector2 touchPosition){
		bool isReservedArea = false;
		int idx = 0;
		
		while((! isReservedArea) && (idx < easyTouch.reservedAreas.Count)){
			isReservedArea = easyTouch.reservedAreas[idx].Contains(touchPosition);	
			idx++;
		}
		
		idx = 0;
		Rect myRect = new Rect(0, 0, 0, 0);
		while((! isReservedArea) && (idx < easyTouch.reservedGuiAreas.Count)){
			myRect = new Rect(easyTouch.reservedGuiAreas[idx].x, Screen.height - easyTouch.reservedGuiAreas[idx].y - easyTouch.reservedGuiAreas[idx].height,
			                  easyTouch.reservedGuiAreas[idx].width,easyTouch.reservedGuiAreas[idx].height);	
			isReservedArea = myRect.Contains(touchPosition);
			idx++;
		}
		
		idx = 0;
		while((! isReservedArea) && (idx < easyTouch.reservedVirtualAreas.Count)){
			myRect = VirtualScreen.GetRealRect(easyTouch.reservedVirtualAreas[idx]);
			myRect = new Rect(myRect.x, Screen.height - myRect.y - myRect.height,
			                  myRect.width,myRect.height);	
			isReservedArea = myRect.Contains(touchPosition);
			idx++;
		}
		return isReservedArea;
	}

	

	public void processSwipe(Vector2 deltaPosition){

		// Only an exact 0 stops swipes. The near-zero timeScale of the mission pause does not.
		if(Time.timeScale == 0)
			return;

		prevRotationX = rotationX;
		prevRotationY = rotationY;
	
		// Keeps the last 6 deltas. While fewer than 4 are stored the average is damped: ×0.35 for
		// 1 delta, ×0.56 for 2 and ×0.7 for 3.
		if(deltaPositions.Count >= maxPositions) deltaPositions.RemoveAt(0);
		deltaPositions.Add(deltaPosition);
		avgDeltaPosition = Vector2.zero;
		foreach(Vector2 v in deltaPositions){
			avgDeltaPosition += v;
		}
		avgDeltaPosition = avgDeltaPosition / deltaPositions.Count;

		if(deltaPositions.Count < 4){
			avgDeltaPosition *=  0.7f;
			if(deltaPositions.Count == 2)
				avgDeltaPosition *= 0.8f;
			else if(deltaPositions.Count == 1)
				avgDeltaPosition *= 0.5f;
		}

		// For example, an average of 50 pixels across gives 50 × 0.2 = 10 degrees of yaw. An
		// upward drag lowers the pitch.
		rotationX += avgDeltaPosition.x * sensitivityX;
		rotationY -= avgDeltaPosition.y * sensitivityY;

		// A pitch stored wrapped near 360 is taken back below 0 before the clamp.
		if(rotationY > 180)
			rotationY -= 360;
		// The pitch is clamped to the range minimumY to maximumY, which is -30 to 30 by default.
		if(rotationY < minimumY){
			rotationY = minimumY;
		}else if(rotationY > maximumY){
			rotationY = maximumY;
		}

		if(attack.gameOver){
			lookAtPoint.rotation = Quaternion.Euler(rotationY, rotationX, 0);
			snapUpdateRagdollCamera();
		}else{
			lookAtPoint.rotation = Quaternion.Euler(rotationY, rotationX, 0);
			snapUpdateCamera();
		}

		if (rotationX > 360)
			rotationX -= 360;
		if (rotationX < 0)
			rotationX += 360;
		
		// The stored pitch goes back to the 0–360 range, so a clamped -30 is held as 330 until the
		// next swipe unwraps it.
		if (rotationY > 360) 
			rotationY -= 360;
		else if (rotationY < 0) 
			rotationY += 360;

	}

	public void followWithDelay(float angleDiff){
		// Orbits the camera around this object about the world up axis and keeps the yaw in step.
		camTransform.RotateAround(transform.position, Vector3.up, angleDiff);
	
		rotationX += angleDiff;
	}

	public void saveSwipe(Vector2 deltaPosition){
		desiredRotationDiff = deltaPosition;
	}

	void On_TouchStart(Gesture gesture){

		// Touches that start on a reserved area such as the joystick are ignored. Others are
		// recorded so that their later down and up events are handled.
		if(! IsTouchReservedArea(gesture.position)){
			position = gesture.deltaPosition;
			gestures.Add(gesture);
			isTouching = true;
			processSwipe(gesture.deltaPosition);
		}
	}

	void On_TouchDown(Gesture gesture){
		
		if(ifGestureExists(gesture)){
			position = gesture.deltaPosition;
			processSwipe(position);
		}
	}
	void On_TouchUp(Gesture gesture){
		
		if(ifGestureExists(gesture)){
			deltaPosition = gesture.position;
			// Clearing the window makes the next drag start with damped samples. Setting
			// isTouching to false lets Update start the comeback again.
			deltaPositions.Clear();
			gestures.Remove(gesture);
			isTouching = false;
		}
	}
}
