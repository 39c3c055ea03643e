/*
 * Awards points when this object is touched, either by a collision or by a trigger.
 * processCollision adds money under the object's name through PointController, plays the material
 * sound unless NO_SOUND is set, may destroy the object and may forward a message. With singleTouch
 * set, only the first contact counts.
 */
using UnityEngine;

public class Collectibles : MonoBehaviour 
{
	public PointController.materialType soundOnCollision;
	public bool NO_SOUND;
	public bool customMethod;
	public GameObject target;
	public string functionName;
	public bool destroyOnTouch = true;
	public bool includeChildren;
	public int money;
	public bool singleTouch = true;
	
	bool collected;
	
	void processCollision(){
		
		if(singleTouch && collected) return;
		collected = true;
		
		PointController.GetInstance().addPoints(transform.name, money);
		
		if(!NO_SOUND){
				PointController.GetInstance().playSound(soundOnCollision);
		}
		
		if(destroyOnTouch){
			Destroy(gameObject);
		}
		if(customMethod){
			Send();
		}
	}
	
	void OnCollisionEnter(){
		processCollision();
	}
	
	void OnTriggerEnter(){
		processCollision();
	}
	
	/// <summary>
	/// Calls functionName on target, or on this object when target is unset, and passes this object
	/// as the argument; with includeChildren every transform under target receives the call, and a
	/// missing receiver is ignored.
	/// </summary>
	void Send()
{
	if (string.IsNullOrEmpty(functionName)) return;
	if (target == null) target = gameObject;

	if (includeChildren)
	{
		Transform[] transforms = target.GetComponentsInChildren<Transform>();
		foreach (Transform t in transforms) t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
	else
	{
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

}
