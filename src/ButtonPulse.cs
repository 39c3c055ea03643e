using UnityEngine;

public class ButtonPulse : MonoBehaviour 
{
	EasyButton button;
	Vector2 from;
	
	private bool on;

	// Use this for initialization
	void Start () 
	{
		button = gameObject.GetComponent<EasyButton>();
		from = button.Scale;
		
		on = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(on)
		{
			// The scale pulses within ±1/6 of its start size, about 0.64 pulses per second.
			button.Scale = from + Mathf.Sin(Time.time * 4) / 6.0f * from;
		}
	}

	public void setPulse(bool on)
	{
		this.on = on;

		// Stopping the pulse puts the button back at its original scale.
		if(!on)
		{
			button.Scale = from;
		}
	}
}
