/*
 * Tracks what is inside this trigger volume. Objects on layer 8 set the third-person camera's
 * goatInside flag. Objects on layer 12 are routed by their vehicleType component to the car,
 * catapult or helicopter script's setInside. Entering sets the flag true and exiting sets it
 * false, so the two handlers mirror each other.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour {

	public MoveCamera3rdPerson goatCamera;
	public VehicleController vc;
	public CoolCarScript car;
	

	// Use this for initialization
	void Start () {
		// References are looked up once at start, by tag and by object name. If a lookup finds
		// nothing, the inspector-assigned value is kept.
		GameObject temp = GameObject.FindGameObjectWithTag ("Player");
		if (temp != null) {
			goatCamera = temp.GetComponent<MoveCamera3rdPerson>();
		}
		
		GameObject tempVC = GameObject.Find ("VehicleController");
		if (tempVC != null) {
			vc = tempVC.GetComponent<VehicleController>();
		}
	}
	
	void OnTriggerEnter(Collider col){
		int layer =	col.gameObject.layer;
		if (layer == 8) {
			goatCamera.goatInside = true;
		}else if (layer == 12) {
			// Layer-12 objects without a vehicleType are ignored, as are kinds that match none of
			// the three branches.
			vehicleType vt = col.gameObject.GetComponent<vehicleType>();
			if(vt == null){
				return;
			}
			if(vt.type == vehicleType.VehicleKind.Car){
				// The car case uses the car field rather than a component found on the collider.
				car.setInside(true);
				return;
			}else if(vt.type == vehicleType.VehicleKind.Catapult){
				Catapult cat = col.gameObject.GetComponent<Catapult>();
				cat.setInside(true);
				return;
			}else if(vt.type == vehicleType.VehicleKind.Helicopter){
				HelicopterScript heli = col.gameObject.GetComponent<HelicopterScript>();
				heli.setInside(true);
				return;
			}
		}
    }
	
	void OnTriggerExit(Collider col){

		
		int layer =	col.gameObject.layer;
		if (layer == 8) {
			goatCamera.goatInside = false;
		}else if (layer == 12) {
			vehicleType vt = col.gameObject.GetComponent<vehicleType>();
			if(vt == null){
				return;
			}
			if(vt.type == vehicleType.VehicleKind.Car){
				car.setInside(false);
				return;
			}else if(vt.type == vehicleType.VehicleKind.Catapult){
				Catapult cat = col.gameObject.GetComponent<Catapult>();
				cat.setInside(false);
				return;
			}else if(vt.type == vehicleType.VehicleKind.Helicopter){
				HelicopterScript heli = col.gameObject.GetComponent<HelicopterScript>();
				heli.setInside(false);
				return;
			}
		}
		
    }
}
