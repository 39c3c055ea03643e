/*
 * Drives a rigidbody along a FakeTweenPath. It starts at the path point nearest its position,
 * steers toward the current target point each frame, and advances to the next point once within 3
 * units. Velocity always follows the object's facing, so the body curves gradually toward each
 * point instead of sliding straight at it.
 */
using UnityEngine;

public class CarFakeTween : MonoBehaviour {

	public FakeTweenPath fakePath;

	public float turnSpeed = 4;
	public float constantFollowFrequency = 0.2f;
	

	private Vector3 lookDirection;
	private int fakePathPoint;
    public float speed;
	
	private Transform myTransform;
	
	public Vector3 goToPosition;

	private Vector3 desiredVelocity;
	private Rigidbody myRigidbody;

	void Start () {

		myTransform = transform;
		myRigidbody = rigidbody;
		fakePathPoint = 0;
		fakePathPoint = fakePath.getNearestPoint (myTransform.position);
		goToPosition = fakePath.getPoint (fakePathPoint);

		//Turning part
		lookDirection = (goToPosition - myTransform.position).normalized;
		lookDirection.y = 0;
		
		Quaternion qst_look_rotation = Quaternion.LookRotation (lookDirection);
		myTransform.rotation = Quaternion.Slerp (myTransform.rotation, qst_look_rotation, turnSpeed * Time.deltaTime);
	}

	void checkIfTurnTime(){
		// A squared distance under 9 means closer than 3 units, which avoids a square root.
		if ((myTransform.position - goToPosition).sqrMagnitude < 9) {
			fakePathPoint = fakePath.getNextPoint (fakePathPoint);
			goToPosition = fakePath.getPoint (fakePathPoint);
		}
	}
	
	void Update () {
		checkIfTurnTime ();
		Moving ((goToPosition - myTransform.position).normalized, speed);
		// The vertical component is zeroed after Moving computes it, so the body only moves
		// horizontally.
		desiredVelocity.y = 0;
		myRigidbody.velocity = desiredVelocity;
	}

	void Moving(Vector3 lookDirection, float desiredSpeed){
		lookDirection.y = 0;
		
		Quaternion qst_look_rotation = Quaternion.LookRotation (lookDirection);
		
        myTransform.rotation = Quaternion.Slerp (myTransform.rotation, qst_look_rotation, turnSpeed * Time.deltaTime);
        
        

		// Speed is applied along the partly rotated forward vector, not the exact direction to the
		// target.
		desiredVelocity = myTransform.forward * desiredSpeed;
	}
}
