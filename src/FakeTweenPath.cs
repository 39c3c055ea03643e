/*
 * Walks a list of waypoints. getNearestPoint picks a starting index by squared distance and
 * getPoint returns that point's position. getNextPoint steps up or down, wrapping when loop is set
 * and otherwise bouncing, and flips the shared directionDown at each end.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakeTweenPath : MonoBehaviour
{
	
	
	public List<Transform> tweenPoints;
	public bool moveDown;

	public bool loop;
	
	
	private bool directionDown = false;
	
	private void Start()
	{
		directionDown = moveDown;
	}
	
	public int getNearestPoint(Vector3 fromPoint)
	{
		float minDist = 1000000000f;
		float dist = 0;
		
		// Stays -1 when the list is empty.
		int result = -1;
		
		for(int i = 0; i < tweenPoints.Count; i++)
		{
			dist = (tweenPoints[i].position - fromPoint).sqrMagnitude;
			
			if(dist < minDist)
			{
				minDist = dist;
				
				result = i;
			}
		}
		
		return result;
	}
	
	public Vector3 getPoint(int pt)
	{
		return tweenPoints[pt].position;
	}
	
	public int getNextPoint(int pt)
	{
		if(directionDown)
		{
			pt--;
		}
		else
		{
			pt++;
			
		}
		
		if(pt >= tweenPoints.Count) 
		{
			if(loop)
			{
				pt = 0;
			}
			else
			{
				// Bounce example: with 5 points, stepping up from 4 gives 5, which becomes 3, and
				// the direction reverses.
				pt  = pt - 2;
				
				directionDown = true;
			}
		}
		else if (pt < 0) 
		{
			if(loop)
			{
				pt = tweenPoints.Count - 1;
			}
			else
			{
				pt  = 1;
				
				directionDown = false;
			}
		}
		
		
	 	return pt;
	}
}
