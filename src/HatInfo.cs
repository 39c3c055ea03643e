/*
 * Keeps a hat's purchase state in PlayerPrefs under HAT_KEY, writing -1 when the key is missing,
 * and holds the scale, position and rotation used when the hat is worn.
 */
using UnityEngine;

public class HatInfo : MonoBehaviour {

	public string HAT_KEY;
	public int HatPrice_GEMS;
	
	private int HatState=-1;
	public Vector3 newScale = Vector3.one*0.2f;
	public Vector3 newPosition = Vector3.zero;
	public Vector3 newRotation = Vector3.zero;

	void Awake () {
		if(PlayerPrefs.HasKey(HAT_KEY) ) {
			HatState = PlayerPrefs.GetInt(HAT_KEY);
		} else {
			PlayerPrefs.SetInt(HAT_KEY, HatState);
			Debug.LogWarning("Brak klucza! Klucz: " + HAT_KEY);
		}
	}
	
	/// <summary>
	/// Rereads PlayerPrefs on every call, so a setState value not yet saved with saveState is
	/// replaced.
	/// </summary>
	public int getState() {
		if(PlayerPrefs.HasKey(HAT_KEY) ) {
			HatState = PlayerPrefs.GetInt(HAT_KEY);
		} else {
			PlayerPrefs.SetInt(HAT_KEY, -1);
			HatState = -1;
		}
		
		return HatState;
	}
	
	public void setState (int state) {
		HatState = state;
	}
	
	public void saveState () {
		
		PlayerPrefs.SetInt(HAT_KEY, HatState);
	}
	
}
