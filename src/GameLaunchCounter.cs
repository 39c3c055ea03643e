/*
 * Counts game launches in GAME_COUNTER: the first run stores 0 and each later Start adds one.
 */
using UnityEngine;

public class GameLaunchCounter : MonoBehaviour {
	
	private int count;
	
	// Use this for initialization
	void Start () {
		
		if(PlayerPrefs.HasKey("GAME_COUNTER"))
		{
			count = PlayerPrefs.GetInt("GAME_COUNTER");
			count++;
			PlayerPrefs.SetInt("GAME_COUNTER", count);
		}
		else
		{
			PlayerPrefs.SetInt("GAME_COUNTER", 0);
		}
	}
}
