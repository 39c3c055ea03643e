/*
 * Awards mess points when a scene object is moved away from where it started, and plays its
 * collision sound through the shared PointController. Start records the starting pose and
 * schedules checkMess every second. After the first award, or once FreeMode is seen, the check
 * stops.
 */
using System;
using UnityEngine;

public class Points : MonoBehaviour
{
	public int PointsForMess = 1;
	public float messDistance = 1.0f;
    public PointController.materialType soundOnCollision;

	/// <summary>
	/// Squared threshold, e.g. messDistance 1.5 gives 2.25, so the check avoids a square root.
	/// </summary>
	private float messDistanceSqr = 1.0f;
    private Vector3 startPosition = new Vector3();
    private Quaternion startRotation = new Quaternion();
    private Transform myTransform;
    private bool initialized = false;

	// Use this for initialization
	void Start ()
	{
        myTransform = transform;
        startPosition = myTransform.position;
        startRotation = myTransform.rotation;
		messDistanceSqr = messDistance * messDistance;
        // A random first delay of 0–1 second spreads the checks of many objects over different
        // frames.
        InvokeRepeating("checkMess", UnityEngine.Random.Range(0.0f, 1f), 1f);
	}

	private void checkMess ()
	{
		if ((startPosition - myTransform.position).sqrMagnitude > messDistanceSqr)
		{
            if (PointController.GetInstance().FreeMode)
            {
                CancelInvoke("checkMess");
                return;
            }
			// Scores at most once: the object's name is passed as the type, then the repeating
			// check is cancelled.
			startPosition = myTransform.position;
			PointController.GetInstance().addPoints(myTransform.name, PointsForMess);
            CancelInvoke("checkMess");
		}
	}
    public void playSound()
    {
        PointController.GetInstance().playSound(soundOnCollision);
    }
}
