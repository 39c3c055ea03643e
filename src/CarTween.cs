/*
 * Loops the object along a named iTween path forever. Each pass takes lap_time seconds, and the
 * oncomplete callback restarts the same move.
 */
using UnityEngine;

public class CarTween : MonoBehaviour {
	
	public string car_path;
	public int lap_time;
	
	// Use this for initialization
	void Start () {
		iTween.Init (gameObject);
		restartMove ();
	}
	
	void restartMove(){
		iTween.MoveTo (gameObject,
		               iTween.Hash("path", iTweenPath.GetPath (car_path),"time", lap_time, "oncomplete" , "restartMove", "easetype" , iTween.EaseType.linear));
	}
}
