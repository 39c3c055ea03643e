using UnityEngine;

/// <summary>
/// Tells CameraTrigger what kind of vehicle its object is.
/// </summary>
public class vehicleType : MonoBehaviour {

	public enum VehicleKind { Car, Catapult, Helicopter }

	public VehicleKind type;
}
