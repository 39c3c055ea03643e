/*
 * Spawns 0 to 3 gems once at scene start. One Random.value is checked against the thresholds
 * smallest first, so with the defaults a value under 0.05 gives 3, under 0.17 gives 2 and under
 * 0.8 gives 1. In the GoatMapFree scene the stored gem count caps this.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemSpawner : MonoBehaviour {

	public Object gemObject;
	
	public List<Transform> spawnPoints;
	
	public float spawnProbability = 0.8f;
	public float spawn2Probability = 0.17f;
	public float spawn3Probability = 0.05f;
	// Use this for initialization
	void Start () {
		
		float val = Random.value;
		
		print("val: " + val);
		int numGems = 0;

		if(val < spawn3Probability)
		{
			numGems = 3;
		}
		else if(val < spawn2Probability)
		{
			numGems = 2;
		}
		else if(val < spawnProbability)
		{
			numGems = 1;
		}
		
		if(Application.loadedLevelName == "GoatMapFree")
		{
			// A missing GEMS key counts as 100 here, so no gems spawn. Over 20 gems spawns none,
			// and 9 to 20 spawns one only when 4 times val is under spawnProbability (val below
			// 0.2 with the defaults).
			int gems = PlayerPrefs.GetInt("GEMS", 100);
			if(gems > 20)
			{
				return;
			}
			else if(gems >= 9)
			{
				if(4 * val < spawnProbability)
				{
					numGems = 1;
				}
				else
				{
					return;
				}
			}
			
		}
		if(numGems == 0) return;
		while(numGems > 0 && spawnPoints.Count > 0)
		{
			// While more points remain than gems still to place, a random point is used and
			// removed so no point gets two gems; otherwise the remaining points are taken in
			// order.
			if(spawnPoints.Count > numGems)
			{
				int rand = Random.Range(0, spawnPoints.Count);
				spawnGemInPosition(spawnPoints[rand].position);
				spawnPoints.RemoveAt(rand);
				numGems--;
			}
			else
			{
				spawnGemInPosition(spawnPoints[0].position);
				spawnPoints.RemoveAt(0);
				numGems--;
			}
		}
	}
	
	private void spawnGemInPosition(Vector3 gemPosition)
	{
				GameObject newGem = Instantiate(gemObject) as GameObject;
				newGem.transform.position = gemPosition;
	}
}
