/*
 * Ragdolls its own character at start with BalloonPeople briefly on, then resets the flag and
 * pushes temp along negative world forward.
 */
using UnityEngine;

public class MakeRagdoll : MonoBehaviour
{
        private HumanScript hs;
		public Rigidbody temp;
	
        void Start()
        {
			PointController.GetInstance().BalloonPeople = true;
			
            hs = gameObject.GetComponent<HumanScript>();
			hs.makeRagdoll();
			PointController.GetInstance().BalloonPeople = false;
			
			temp.AddForce(-Vector3.forward * 1000);
        }
}
