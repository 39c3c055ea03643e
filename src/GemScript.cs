/*
 * Adds gemValue to GEMS in PlayerPrefs, reports the gained amount and the new total to
 * PointController, and plays the gem sound at volume 0.2.
 */
using UnityEngine;

public class GemScript : MonoBehaviour {
	
	public AudioClip GemSound;
	private int gems;
	public int gemValue = 1;
	
	public void addGem()
	{
		gems = PlayerPrefs.GetInt("GEMS", 0);
		gems = gems + gemValue;
		PlayerPrefs.SetInt("GEMS", gems);
		PointController.GetInstance().SetCurrentGems(gemValue,gems);
			
		NGUITools.PlaySound(GemSound, 0.2f);
	}
}
