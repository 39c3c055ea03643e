using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On the scene's object "VehicleController": lets the goat ride the vehicles (VehicleInterface)
/// and routes the vehicle sticks and fire button to the one ridden.
/// </summary>
public class VehicleController : MonoBehaviour {

	public EasyButton EnterVehicle;
	public EasyJoystick MainJoystick;
	public EasyJoystick ThrottleJoystick;
	public EasyButton FireButton;
	// Each one a VehicleInterface (CarScript, CoolCarScript, Catapult, HelicopterScript).
	public MonoBehaviour[] vehicles;
	// Found as "GOAT" when not set.
	public GameObject goat;
	// The goat camera's transform when not set.
	public Transform cameraTransform;
	public float reach = 4f;
	public float exitDistance = 2f;
	public float cameraSmooth = 5f;

	private VehicleInterface riding;
	private VehicleInterface near;
	private bool hidden;
	private MoveCamera3rdPerson goatCamera;
	private Attack attack;
	private List<Renderer> hiddenRenderers = new List<Renderer>();

	void Start () {
		if (goat == null)
			goat = GameObject.Find("GOAT");
		goatCamera = goat.GetComponent<MoveCamera3rdPerson>();
		attack = goat.GetComponent<Attack>();
		if (cameraTransform == null)
			cameraTransform = goatCamera.camTransform;
		showControls();
	}

	/// <summary>
	/// Offers the EnterVehicle button, with the level's vehicle notification, while the goat (not a
	/// ragdoll) is within reach of a vehicle that is not dead.
	/// </summary>
	void Update () {
		if (riding != null)
			return;
		VehicleInterface found = null;
		if (!attack.gameOver) {
			foreach (MonoBehaviour mb in vehicles) {
				VehicleInterface v = mb as VehicleInterface;
				if (mb != null && v != null && !v.isDead() && Vector3.Distance(goat.transform.position, v.getPosition().position) <= reach) {
					found = v;
					break;
				}
			}
		}
		if (found != near) {
			near = found;
			if (near != null)
				NGUITools.PlaySound(PointController.GetInstance().vehicleNotification);
			showControls();
		}
	}

	/// <summary>
	/// Carries the hidden goat along and puts the camera on the vehicle's camera (or short) point,
	/// looking at its look point, unless the vehicle has its own follow camera.
	/// </summary>
	void LateUpdate () {
		if (riding == null)
			return;
		CoolCarScript cool = riding as CoolCarScript;
		if (cool != null) {
			// Its own transform is parked away during the ride; the drivable car is CoolCar.
			goat.transform.position = cool.CoolCar.position;
			if (cool.cameraFollow != null)
				return;
		} else {
			goat.transform.position = riding.getPosition().position;
		}
		Vector3 to = riding.getInside() ? riding.getShortPosition() : riding.getCameraPosition();
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, to, cameraSmooth * Time.deltaTime);
		cameraTransform.LookAt(riding.getLookPosition());
	}

	/// <summary>
	/// The EnterVehicle button: gets in the vehicle in reach, or out of the one ridden.
	/// </summary>
	public void enterOrExit () {
		if (riding != null) {
			getOut(true);
		} else if (near != null) {
			riding = near;
			near = null;
			showGoat(false);
			riding.enterObject();
			showControls();
		}
	}

	/// <summary>
	/// The fire button: the ridden vehicle shoots (the catapult throws the goat).
	/// </summary>
	public void fire () {
		if (riding == null)
			return;
		FireButton.enabled = false;
		riding.shoot();
	}

	public void controllMainJoystick (Vector2 value) {
		if (riding != null)
			riding.controllVehicleMain(value);
	}

	public void controllThrottle (Vector2 value) {
		if (riding != null)
			riding.controllVehicleThrottle(value);
	}

	/// <summary>
	/// Shows or hides the vehicle controls; returns whether a vehicle is ridden.
	/// </summary>
	public bool enableJoystick (bool on) {
		hidden = !on;
		showControls();
		return riding != null;
	}

	/// <summary>
	/// The ridden vehicle is wrecked: the goat gets out (the vehicle exits itself).
	/// </summary>
	public void destroyObject () {
		if (riding != null)
			getOut(false);
	}

	/// <summary>
	/// Ends the ride where the goat is (after the catapult's throw), camera back on the goat.
	/// </summary>
	public void switchToNormalCamera () {
		if (riding == null)
			return;
		riding = null;
		showGoat(true);
		showControls();
	}

	void getOut (bool callExit) {
		VehicleInterface v = riding;
		riding = null;
		if (callExit)
			v.exitObject();
		Transform t = v.getPosition();
		goat.transform.position = t.position - t.right * exitDistance + Vector3.up;
		showGoat(true);
		showControls();
	}

	void showGoat (bool show) {
		if (show) {
			foreach (Renderer r in hiddenRenderers)
				if (r != null)
					r.enabled = true;
			hiddenRenderers.Clear();
		} else {
			foreach (Renderer r in goat.GetComponentsInChildren<Renderer>()) {
				if (r.enabled) {
					r.enabled = false;
					hiddenRenderers.Add(r);
				}
			}
		}
		goat.collider.enabled = show;
		goat.rigidbody.velocity = Vector3.zero;
		goat.rigidbody.isKinematic = !show;
		goat.rigidbody.useGravity = show;
		goatCamera.enabled = show;
	}

	void showControls () {
		bool on = !hidden && riding != null;
		PointController.pointsCollect kind = on ? riding.getType() : PointController.pointsCollect.normal;
		MainJoystick.enabled = on;
		if (ThrottleJoystick != null)
			ThrottleJoystick.enabled = kind == PointController.pointsCollect.helicopter;
		if (FireButton != null)
			FireButton.enabled = kind == PointController.pointsCollect.catapult;
		EnterVehicle.enabled = !hidden && (riding != null || near != null);
	}
}
