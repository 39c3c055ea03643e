/*
 * Turns a character into a physics ragdoll on its first qualifying hit, scores that hit and can
 * later destroy the object. Awake switches off the colliders of the eleven body parts. If the
 * default clip is attack_axe, Awake starts it after a random delay. makeRagdoll gives every part a
 * Rigidbody, links the parts with CharacterJoints into a tree rooted at Root, turns their
 * colliders back on and freezes the main body. The force, velocity and gravity helpers act on the
 * part rigidbodies, so they can be used only after makeRagdoll has added them; ragdolled blocks a
 * second conversion.
 */
using UnityEngine;
using System.Collections;

public class HumanScript : MonoBehaviour
{
	
		public int PointsForMess;
		
		/// <summary>
		/// Passed to PointController.playSound when the character is ragdolled.
		/// </summary>
		public PointController.materialType soundOnCollision;

        private bool ragdolled;
    
        public GameObject Root;
        public GameObject Head;
        public GameObject LeftArm;
        public GameObject LeftForeArm;
        public GameObject RightArm;
        public GameObject RightForeArm;
        public GameObject Spine;
        public GameObject LeftCalf;
        public GameObject LeftHorseLink;
        public GameObject RightCalf;
        public GameObject RightHorseLink;

        /// <summary>
        /// Seconds the ragdoll lasts before deleteRagdoll destroys the object; zero or less keeps
        /// it after makeRagdoll.
        /// </summary>
        public float killAfter;
		
		private NPC_AI ai;

		/// <summary>
		/// Optional collider that makeRagdoll enables and detaches from this character, adding a
		/// Rigidbody if it has none.
		/// </summary>
		public Collider No_NPC_Cargo;
	
        private void Awake()
        {
		// Part colliders stay off while the character is whole and are switched on again in
		// makeRagdoll once each part has its own Rigidbody.
		Root.collider.enabled =false;
		Head.collider.enabled =false;
		LeftArm.collider.enabled =false;
		LeftForeArm.collider.enabled =false;
		RightArm.collider.enabled =false;
		RightForeArm.collider.enabled=false;
		Spine.collider.enabled =false;
		LeftCalf.collider.enabled =false;
		LeftHorseLink.collider.enabled =false;
		RightCalf.collider.enabled =false;
		RightHorseLink.collider.enabled =false;
			
            ai = gameObject.GetComponent<NPC_AI>();

                ragdolled = false;

				// Characters without an Animation component, or without a default clip, skip the
				// delayed start.
				if (animation == null)
				return;
				
				if (animation.clip ==null)
				return;
				
				// Only a default clip named attack_axe gets the delayed start; other clips are not
				// touched here.
				if(animation.clip.name == "attack_axe")
				StartCoroutine(startAnimationWithDelay());
        }
	
		IEnumerator startAnimationWithDelay ()
		{
		// The random 0.25 to 2.5 s wait makes characters placed together start their swing at
		// different times.
		animation["attack_axe"].speed = 0.978f;
		yield return new WaitForSeconds(Random.Range(0.25f,2.5f));
		animation.Play();
		
		// The attached sound plays only when PointController reports sound on.
		if(PointController.GetInstance().SoundOn)
		audio.Play();
		}

        public void makeRagdoll()
        {
			PointController.GetInstance().playSound(soundOnCollision);
			
			// Points are added only outside free mode, under this object's name.
			if(!PointController.GetInstance().FreeMode)
			PointController.GetInstance().addPoints(transform.name, PointsForMess);
			
			// The animation is turned off so it no longer drives the bones that the physics now
			// moves.
			if(animation != null)
			animation.enabled = false;

			if (ai != null)
				ai.die();

			// Clearing the parent lets the cargo move on its own instead of following the
			// character's transform.
			if (No_NPC_Cargo != null)
			{
				No_NPC_Cargo.enabled = true;
				if (No_NPC_Cargo.gameObject.GetComponent<Rigidbody>() == null)
      No_NPC_Cargo.gameObject.AddComponent("Rigidbody");
				No_NPC_Cargo.transform.parent = null;
			} 

			
			if (audio != null)
			Destroy(audio);
			
			
                // Every part needs its Rigidbody before any joint is linked, because each
                // connectedBody reads the rigidbody of another part.
                Head.AddComponent("Rigidbody");
                LeftArm.AddComponent("Rigidbody");
                LeftForeArm.AddComponent("Rigidbody");
                RightArm.AddComponent("Rigidbody");
                RightForeArm.AddComponent("Rigidbody");
                Spine.AddComponent("Rigidbody");
                LeftCalf.AddComponent("Rigidbody");
                LeftHorseLink.AddComponent("Rigidbody");
                RightCalf.AddComponent("Rigidbody");
                RightHorseLink.AddComponent("Rigidbody");
                Root.AddComponent("Rigidbody");

                // Joints form a tree: head and both arms hang from Spine, forearms from their
                // arms, and Spine and both calves from Root. The horse links hang from their
                // calves. Root gets no joint and anchors the chain.
                Head.AddComponent("CharacterJoint");
                Head.GetComponent<CharacterJoint>().connectedBody = Spine.rigidbody;
                LeftArm.AddComponent("CharacterJoint");
                LeftArm.GetComponent<CharacterJoint>().connectedBody = Spine.rigidbody;
                LeftForeArm.AddComponent("CharacterJoint");
                LeftForeArm.GetComponent<CharacterJoint>().connectedBody = LeftArm.rigidbody;
                RightArm.AddComponent("CharacterJoint");
                RightArm.GetComponent<CharacterJoint>().connectedBody = Spine.rigidbody;
                RightForeArm.AddComponent("CharacterJoint");
                RightForeArm.GetComponent<CharacterJoint>().connectedBody = RightArm.rigidbody;
                Spine.AddComponent("CharacterJoint");
                Spine.GetComponent<CharacterJoint>().connectedBody = Root.rigidbody;
                LeftCalf.AddComponent("CharacterJoint");
                LeftCalf.GetComponent<CharacterJoint>().connectedBody = Root.rigidbody;
                LeftHorseLink.AddComponent("CharacterJoint");
                LeftHorseLink.GetComponent<CharacterJoint>().connectedBody = LeftCalf.rigidbody;
                RightCalf.AddComponent("CharacterJoint");
                RightCalf.GetComponent<CharacterJoint>().connectedBody = Root.rigidbody;
                RightHorseLink.AddComponent("CharacterJoint");
                RightHorseLink.GetComponent<CharacterJoint>().connectedBody = RightCalf.rigidbody;
				
			// Part colliders come on only now, after every part has a Rigidbody.
			Root.collider.enabled =true;
			Head.collider.enabled =true;
			LeftArm.collider.enabled =true;
			LeftForeArm.collider.enabled =true;
			RightArm.collider.enabled =true;
			RightForeArm.collider.enabled=true;
			Spine.collider.enabled =true;
			LeftCalf.collider.enabled =true;
			LeftHorseLink.collider.enabled =true;
			RightCalf.collider.enabled =true;
			RightHorseLink.collider.enabled =true;



            //<Use gravity>

		if(!PointController.GetInstance().isBalloonPeople())
		{
	        // Skipped in balloon-people mode; toggleBalloon can set gravity on all parts later.
	        Root.rigidbody.useGravity = true;
	        Head.rigidbody.useGravity = true;
	        LeftArm.rigidbody.useGravity = true;
	        LeftForeArm.rigidbody.useGravity = true;
	        RightArm.rigidbody.useGravity = true;
	        RightForeArm.rigidbody.useGravity = true;
	        Spine.rigidbody.useGravity = true;
	        LeftCalf.rigidbody.useGravity = true;
	        LeftHorseLink.rigidbody.useGravity = true;
	        RightCalf.rigidbody.useGravity = true;
	        RightHorseLink.rigidbody.useGravity = true;
		}

            //</Use gravity>

            ragdolled = true;
            // Disable main collider to escape reoccuring collisions
            collider.enabled = false;
            // Only Root gets the small upward push. The main Rigidbody turns kinematic so it stays
            // put while the parts fall.
            Root.rigidbody.AddForce(Vector3.up * 10);
            rigidbody.isKinematic = true;

            // killAfter is passed as the coroutine's argument; with zero or less the ragdoll is
            // never scheduled for removal here.
            if (killAfter > 0)
                StartCoroutine("deleteRagdoll", killAfter);
        }
		
		/// <summary>
		/// True turns gravity off on Root and all ten other parts, and false turns it back on.
		/// </summary>
		public void toggleBalloon(bool isBalloon)
		{
			        Root.rigidbody.useGravity = !isBalloon;
	        Head.rigidbody.useGravity = !isBalloon;
	        LeftArm.rigidbody.useGravity = !isBalloon;
	        LeftForeArm.rigidbody.useGravity = !isBalloon;
	        RightArm.rigidbody.useGravity = !isBalloon;
	        RightForeArm.rigidbody.useGravity = !isBalloon;
	        Spine.rigidbody.useGravity = !isBalloon;
	        LeftCalf.rigidbody.useGravity = !isBalloon;
	        LeftHorseLink.rigidbody.useGravity = !isBalloon;
	        RightCalf.rigidbody.useGravity = !isBalloon;
	        RightHorseLink.rigidbody.useGravity = !isBalloon;
		}
		
		/// <summary>
		/// Applies the same force and mode to each of the eleven part rigidbodies, so the whole
		/// body is pushed evenly.
		/// </summary>
		public void AddForceAll(Vector3 pow, ForceMode mode)
		{
			Head.rigidbody.AddForce(pow, mode);
	        LeftArm.rigidbody.AddForce(pow, mode);
	        LeftForeArm.rigidbody.AddForce(pow, mode);
	        RightArm.rigidbody.AddForce(pow, mode);
	        RightForeArm.rigidbody.AddForce(pow, mode);
	        Spine.rigidbody.AddForce(pow, mode);
	        LeftCalf.rigidbody.AddForce(pow, mode);
	        LeftHorseLink.rigidbody.AddForce(pow, mode);
	        RightCalf.rigidbody.AddForce(pow, mode);
	        RightHorseLink.rigidbody.AddForce(pow, mode);
			Root.rigidbody.AddForce(pow, mode);
		}
		
		/// <summary>
		/// Sets one velocity on all eleven parts, replacing whatever the physics had given them.
		/// </summary>
		public void setVelocityAll(Vector3 vel)
		{
			Root.rigidbody.velocity = vel;
			Head.rigidbody.velocity = vel;
	        LeftArm.rigidbody.velocity = vel;
	        LeftForeArm.rigidbody.velocity = vel;
	        RightArm.rigidbody.velocity = vel;
	        RightForeArm.rigidbody.velocity = vel;
	        Spine.rigidbody.velocity = vel;
	        LeftCalf.rigidbody.velocity = vel;
	        LeftHorseLink.rigidbody.velocity = vel;
	        RightCalf.rigidbody.velocity = vel;
	        RightHorseLink.rigidbody.velocity = vel;
		}

        /// <summary>
        /// WaitForSeconds uses scaled time, so the countdown pauses while Time.timeScale is zero.
        /// </summary>
        IEnumerator deleteRagdoll(float killAfter)
        {
            yield return new WaitForSeconds(killAfter);
            Destroy(gameObject);
        }

        /// <summary>
        /// Starts or stops the delayed destruction by name. Enabling starts it even when killAfter
        /// is zero, which destroys the object after a zero-length wait.
        /// </summary>
        public void enableDeath(bool enable)
        {
            if (enable)
                StartCoroutine("deleteRagdoll", killAfter);
            else StopCoroutine("deleteRagdoll");
        }

        private void OnCollisionEnter(Collision col)
        {
            // After the first conversion every later hit is ignored.
            if (ragdolled == true)
                return;

            // Objects tagged noDmg or indestructible are ignored unless they are on layer 8. Any
            // other object, or a tagged object on layer 8, ragdolls the character.
            if (col.transform.tag == "noDmg" || col.transform.tag == "indestructible")
                if (col.gameObject.layer != 8)
                    return;

            makeRagdoll();
        }
	
}
