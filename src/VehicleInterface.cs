using UnityEngine;

/// <summary>
/// What VehicleController needs of a rideable vehicle (car, catapult, helicopter).
/// </summary>
public interface VehicleInterface {
	void enterObject();
	void exitObject();
	void controllVehicleMain(Vector2 mainJoystick);
	void controllVehicleThrottle(Vector2 throttle);
	void shoot();
	Transform getCamera();
	Transform getLook();
	Transform getShort();
	Vector3 getCameraPosition();
	Vector3 getLookPosition();
	Vector3 getShortPosition();
	bool getInside();
	void setInside(bool isIn);
	Transform getPosition();
	bool isDead();
	PointController.pointsCollect getType();
	void killObject();
}
