/*
 * One physical car object that can wear any of several looks. Start hides every body renderer and
 * switches off the body colliders and physics pieces tied to driving. EnterCar stores the chosen
 * type, makes the rigidbody dynamic, turns on the colliders and shows only that type's renderers.
 * ExitCar reads the stored type to hide the same renderers again and makes the body kinematic.
 */
using UnityEngine;

public class ChooseCarBody : MonoBehaviour {
	public Renderer[] JeepBody;
	public Renderer[] JeepWheels;
	public CarBodyType type;
	public Collider[] BodyColliders;

	public Renderer WhiteBody, RedBody, BlueBody, BlackBody, GreyBody, AmbulanceBody, PoliceBody, OgorBody;
	
	private Rigidbody _rigidbody;

	void Start () 
	{
		_rigidbody = rigidbody;
		
		// The loops use fixed counts: 2 colliders, 3 Jeep body parts and 4 wheels. The arrays must
		// hold at least that many entries.
		for(int a = 0; a < 2; a++)
		{
			BodyColliders[a].enabled = false;
		}
		for(int a = 0; a < 3; a++)
		{
			JeepBody[a].enabled = false;
		}
		for(int a = 0; a < 4; a++)
		{
			JeepWheels[a].enabled = false;
		}
		// The single-colour bodies may be left unassigned here. EnterCar and ExitCar do not check
		// them, so any type actually chosen needs its renderer set.
		if(WhiteBody != null)
		{
			WhiteBody.enabled = false;
		}
		if(RedBody != null)
		{
			RedBody.enabled = false;
		}
		if(BlueBody != null)
		{
			BlueBody.enabled = false;
		}
		if(BlackBody != null)
		{
			BlackBody.enabled = false;
		}
		if(GreyBody != null)
		{
			GreyBody.enabled = false;
		}
		if(AmbulanceBody != null)
		{
			AmbulanceBody.enabled = false;
		}
		if(PoliceBody != null)
		{
			PoliceBody.enabled = false;
		}
		if(OgorBody != null)
		{
			OgorBody.enabled = false;
		}
	}
	
	public void EnterCar(CarBodyType type)
	{
		// Stored so that ExitCar hides exactly the body shown now, whatever type is passed in
		// later.
		this.type = type;
		
		_rigidbody.isKinematic = false;
		for(int a = 0; a < 2; a++)
		{
			BodyColliders[a].enabled = true;
		}
		
		switch(type)
		{
			case CarBodyType.Jeep:
				
				for(int a = 0; a < 3; a++)
				{
					JeepBody[a].enabled = true;
				}
				for(int a = 0; a < 4; a++)
				{
					JeepWheels[a].enabled = true;
				}
				
				
				break;
			case CarBodyType.white:
				WhiteBody.enabled = true;
				break;
			case CarBodyType.red:
				RedBody.enabled = true;
				break;
			case CarBodyType.blue:
				BlueBody.enabled = true;
				break;
			case CarBodyType.black:
				BlackBody.enabled = true;
				break;
			case CarBodyType.grey:
				GreyBody.enabled = true;
				break;
			case CarBodyType.ambulance:
				AmbulanceBody.enabled = true;
				break;
			case CarBodyType.police:
				PoliceBody.enabled = true;
				break;
			case CarBodyType.ogor:
				OgorBody.enabled = true;
				break;
		}
	}

	public void ExitCar()
	{
		_rigidbody.isKinematic = true;
		for(int a = 0; a < 2; a++)
		{
			BodyColliders[a].enabled = false;
		}
		
		switch(type)
		{
			case CarBodyType.Jeep:
				
				for(int a = 0; a < 3; a++)
				{
					JeepBody[a].enabled = false;
				}
				for(int a = 0; a < 4; a++)
				{
					JeepWheels[a].enabled = false;
				}
				
				
				break;
			case CarBodyType.white:
				WhiteBody.enabled = false;
				break;
			case CarBodyType.red:
				RedBody.enabled = false;
				break;
			case CarBodyType.blue:
				BlueBody.enabled = false;
				break;
			case CarBodyType.black:
				BlackBody.enabled = false;
				break;
			case CarBodyType.grey:
				GreyBody.enabled = false;
				break;
			case CarBodyType.ambulance:
				AmbulanceBody.enabled = false;
				break;
			case CarBodyType.police:
				PoliceBody.enabled = false;
				break;
			case CarBodyType.ogor:
				OgorBody.enabled = false;
				break;
		}
	}
	
	public enum CarBodyType{Jeep, white, red, blue, grey, black, ambulance, police, ogor};
}
