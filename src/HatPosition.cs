/*
 * Loads the hat prefab named by CURRENT_HAT_NAME from Resources/Hats, parents a copy under this
 * object and fits it using the prefab's HatInfo values. Without HatInfo it uses scale 0.2 at the
 * local origin, and a missing prefab places nothing.
 */
using UnityEngine;

public class HatPosition : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		placeHat();
	}
	
	void placeHat() {
		if(PlayerPrefs.HasKey("CURRENT_HAT_NAME")) {
			string hatFileName = PlayerPrefs.GetString("CURRENT_HAT_NAME", "none");
			GameObject go = Resources.Load("Hats/"+hatFileName) as GameObject;
			
			if(go == null) {
				return;
			}
			GameObject objWithHat = GameObject.Instantiate(go) as GameObject;
			
			Vector3 newScale = new Vector3(0.2f,0.2f,0.2f);
			Transform objWithHat_transform = objWithHat.transform;
			objWithHat_transform.parent = this.gameObject.transform;
			Vector3 newPosition = Vector3.zero;



			objWithHat_transform.localRotation = Quaternion.identity;
			Vector3 newRotation = Vector3.zero;
		
			if(objWithHat != null) {
				HatInfo hatInfo = objWithHat.GetComponent<HatInfo>();
				if(hatInfo != null) {
					newScale = hatInfo.newScale;
					newPosition = hatInfo.newPosition;
					// A zero rotation keeps the identity rotation set above.
					if(hatInfo.newRotation != Vector3.zero) {
						objWithHat_transform.localRotation = Quaternion.Euler(hatInfo.newRotation);
					}
				}
			}
						
			objWithHat_transform.localPosition = newPosition;
			// Multiplies the prefab's own scale per axis, so a prefab at scale 2 with newScale 0.2
			// ends at 0.4.
			objWithHat_transform.localScale = new Vector3(objWithHat_transform.localScale.x*newScale.x, objWithHat_transform.localScale.y*newScale.y, objWithHat_transform.localScale.z*newScale.z); 


		}
	}
	
}
