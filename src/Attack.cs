/*
 * Drives a player-controlled goat in two modes. While alive, joystick or keyboard input sets
 * rotation, animation, footstep audio and a desired velocity, which Update copies into the
 * rigidbody each frame. After death, the same input pushes a ragdoll's root with forces instead.
 * Collisions track ground and ladder contact and, while ramming, add to a hit counter that calls
 * die() once it reaches LIFE. Start derives the stats from saved preferences, using the camera and
 * follow components that Awake resolved, and revive() undoes die() by moving the body to the
 * ragdoll root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Attack : MonoBehaviour
{
	/// <summary>
	/// Set only by processMove when forward input exceeds 0.9; while true, collisions in
	/// OnCollisionEnter count as rams and add damage.
	/// </summary>
	private bool raming;
	private float ramPower;
	
	public float RUN_SPEED= 10.0f;
	public float JUMP_SPEED = 3.2f;
	public float ROTATE_SPEED = 3.0f;
	public float RAGDOLL_ROTATE_SPEED = 100.0f;
	public float RAM_FORCE = 1000.0f;
	/// <summary>
	/// Overwritten in setStatsFromPrefs; when hit reaches this value the goat dies.
	/// </summary>
	public int LIFE = 100;
	public Camera _camera;
	public bool gameOver = false;
	
	/// <summary>
	/// Base push for ragdoll steering in processRagdollMove, derived from the speed preference.
	/// </summary>
	private float FORCE = 1000.0f;
	
	public float speed = 10.0f;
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
	public GameObject Neck;
	/// <summary>
	/// Accumulated damage: +1 per ram on an ordinary object, +10 per ram on an indestructible one,
	/// plus the occasional +1 from playSound.
	/// </summary>
	public int hit = 0;
	private float fov = 60.0f;
	
	private float lastSpeed;
	
	public GameObject  cp;
	public Transform playerTransform;
	public Transform playerTransformNew;
	public Transform cameraTransform;
	private Quaternion playerRotation;
		
	/* Obracanie ragdolla*/
	private Vector3 playerDirection;
	
	/* Dzwiki*/
	public AudioClip[] goatSounds;
	public AudioClip[] goatDeathSounds;
	public AudioClip[] walkSounds;
	public AudioClip[] runSounds;

	float AudioSpeed = 0.8f;
	
	/* zmienne odpowiedzialne za sterowanie*/
	
	private Vector2 currentMove;
	private MoveCamera3rdPerson moveCamera;
	public Transform followPosition;
	correctPosition followPosScript;
	
	public bool fuckedUp = false;
	
	/* Jump*/
	private int jump;
	/// <summary>
	/// Velocity requested by input; Update copies its x and z (and y on a ladder) into the
	/// rigidbody each frame, so gravity otherwise keeps control of y.
	/// </summary>
	private Vector3 desiredVelocity;
	
	bool freeMode;
	
	/* Ragdoll*/
	public GameObject ragdollCamera;
	private Rigidbody ragdollRigidbody;
	
	// Audio
	private bool SoundOn = true;
	private bool MusicOn = true;
	
	private bool isWalking = false;
	private bool isRunning = false;
	
	// walking time
	private float walkAudioTimer = 0f;
	private float runAudioTimer = 0f;

	/// <summary>
	/// Cleared when leaving a noDmg surface and set on touching noDmg, freeCollider or car;
	/// footstep audio plays only while it is set.
	/// </summary>
	bool onGround;

	public bool onLadder;
	private Transform ladderTransform;
	public GravityGun gravityGun;
	private Transform myTransform;

	private bool giantGoat;
	private bool miniGoat;
	private bool flappyGoat;

	/// <summary>
	/// Preference levels, defaulting to 1 when the key is absent; setStatsFromPrefs clamps jump,
	/// life and ram to 1..7 before turning them into stats.
	/// </summary>
	private int temp_speed = 1;
	private int temp_jump = 1;
	private int temp_ram = 1;
	private int temp_life = 1;

	void Awake()
	{
		// Time.timeScale persists across scene loads, so it is reset here.
		Time.timeScale = 1.0f;
		
		desiredVelocity = Vector3.zero;
		
		myTransform = transform;
		
		// Ragdoll limb colliders stay off while the animated body is in control; die() turns them
		// on and revive() turns them off again.
		Root.collider.enabled = false;
		Head.collider.enabled = false;
		LeftArm.collider.enabled = false;
		LeftForeArm.collider.enabled = false;
		RightArm.collider.enabled = false;
		RightForeArm.collider.enabled = false;
		Spine.collider.enabled = false;
		LeftCalf.collider.enabled = false;
		LeftHorseLink.collider.enabled = false;
		RightCalf.collider.enabled = false;
		RightHorseLink.collider.enabled = false;
		Neck.collider.enabled = false;
		ragdollRigidbody = Root.rigidbody;
		
		currentMove = Vector2.zero;
		
		followPosScript = followPosition.gameObject.GetComponent<correctPosition>();
		moveCamera = gameObject.GetComponent<MoveCamera3rdPerson>();
		
		// The run clip starts frozen; processMove sets its speed from stick deflection.
		animation["run"].speed = 0.0f;
		
		// Refunds one used jump per second; see ram().
		InvokeRepeating("addJump", 1.0f, 1.0f);
		// Every five seconds playSound may bleat.
		InvokeRepeating("playSound", 1.0f, 5.0f);
		
		onLadder = false;
	}
	
	bool MissionMode;
	int temp_gun;

	void Start()
	{	
		MissionMode = PointController.GetInstance().MissionMode;

		playerTransform = cp.transform;
		playerRotation = cp.transform.rotation;
		playerDirection = cp.transform.rotation.eulerAngles;

		fuckedUp = false;
		freeMode = false;
		
		onGround = true;

		// Any stored value other than TRUE turns sound off; a missing key keeps the default of on.
		if(PlayerPrefs.HasKey("SOUND"))
		{
			if(PlayerPrefs.GetString("SOUND") == "TRUE")
			{
				SoundOn = true;
			}
			else
			{
				SoundOn = false;
			}
		}

		if(PlayerPrefs.HasKey("MUSIC"))
		{
			if(PlayerPrefs.GetString("MUSIC") == "TRUE")
			{
				MusicOn = true;
			}
			else
			{
				MusicOn = false;
			}
		}

		if(PlayerPrefs.HasKey("GOAT_LIFE"))
		{
			temp_life = PlayerPrefs.GetInt("GOAT_LIFE");

		}

		if(PlayerPrefs.HasKey("GOAT_SPEED"))
		{
			temp_speed = PlayerPrefs.GetInt("GOAT_SPEED");
		}

		if(PlayerPrefs.HasKey("GOAT_JUMP"))
		{
			temp_jump = PlayerPrefs.GetInt("GOAT_JUMP");
		}
		
		if(PlayerPrefs.HasKey("GOAT_RAM"))
		{
			temp_ram = PlayerPrefs.GetInt("GOAT_RAM");
		}
		
		if(PlayerPrefs.HasKey("GOAT_GUN"))
		{
			temp_gun = PlayerPrefs.GetInt("GOAT_GUN");
		}

		// Giant is tested before mini in setStatsFromPrefs, so if both prefs are 1 the stats
		// follow giant, while the camera still receives both calls.
		giantGoat = false;
		if(PlayerPrefs.HasKey("GIANT_GOAT"))
		{
			if(PlayerPrefs.GetInt("GIANT_GOAT") == 1)
			{
				giantGoat = true;
				moveCamera.makeGiant();
			}
		}

		// GetInt returns 0 for a missing key, so a missing key leaves mini off.
		if(PlayerPrefs.GetInt("MINI_GOAT") == 1)
		{
			print ("MINi ");
			miniGoat = true;
			moveCamera.makeMini();
		}

		// The default of -1 keeps the flag off when the key is missing.
		if(PlayerPrefs.GetInt("CURSED_GOAT", -1) == 1)
		{
			fuckedUp = true;
		}

		if(PlayerPrefs.HasKey("FLAPPY_GOAT"))
		{
			if(PlayerPrefs.GetInt("FLAPPY_GOAT") == 1)
			{
				flappyGoat = true;
			}
		}

		setStatsFromPrefs();
	}


	
	/// <summary>
	/// Turns clamped preference levels into gameplay stats. Example: speed 3, jump 4, life 2 and
	/// ram 2 give RUN_SPEED 10, JUMP_SPEED 3.6, LIFE 100, RAM_FORCE 1100 and FORCE 1100. Must run
	/// after Start has read the prefs and the size flags.
	/// </summary>
	void setStatsFromPrefs()
	{
		if(temp_gun > 7)
		{
			temp_gun = 7;
		}

		if(temp_jump < 1)
		{
			temp_jump = 1;
		}
		else if(temp_jump > 7)
		{
			temp_jump = 7;
		}

		if(temp_life < 1)
		{
			temp_life = 1;
		}
		else if(temp_life > 7)
		{
			temp_life = 7;
		}
		
		if(temp_ram < 1)
		{
			temp_ram = 1;
		}
		else if(temp_ram > 7)
		{
			temp_ram = 7;
		}
		
		RUN_SPEED = 7 + temp_speed;
		JUMP_SPEED = 2.6f + 0.25f * temp_jump;
		LIFE = 80 + 10 * temp_life;
		RAM_FORCE = 800 + 150 * temp_ram;
		
		FORCE = 800 + 100 * temp_speed;
		// Scales RAM_FORCE against the physics step: at a 0.02 s step it is unchanged, and at 0.01
		// s it doubles, so 1100 becomes 2200.
		RAM_FORCE *= 0.02f / Time.fixedDeltaTime;

		gravityGun.init(temp_gun);

		// The size multipliers apply after the base values; for example, a giant with RUN_SPEED 10
		// runs at 24.
		if(giantGoat)
		{
			gravityGun.makeGiant();
			
			RUN_SPEED *= 2.4f;
			JUMP_SPEED *= 2.0f;
			RAM_FORCE *= 2.5f;
			FORCE *= 3.0f;
		}
		else if(miniGoat)
		{
			gravityGun.makeMini();

			RUN_SPEED *= 0.57f;
			JUMP_SPEED *= 0.95f;
			RAM_FORCE *= 0.55f;
			FORCE *= 0.5f;
		}
		
	}
	
	public void pickUp()
	{
		gravityGun.pickUp();
	}
	
	/// <summary>
	/// Despite the name, this performs a jump. jump counts the jumps used: at most two in a row
	/// unless flappyGoat is set, and addJump refunds one per second, so a third jump becomes
	/// possible one second after two. After death it launches the ragdoll root upward instead.
	/// </summary>
	public void ram()
	{
		if(PointController.GetInstance().gamePaused)
			return;
		
		if(jump < 2 || flappyGoat)
		{
			jump ++;
		
			if(gameOver)
			{
				Root.rigidbody.AddForce(Vector3.up * 310.0f, ForceMode.VelocityChange);
			}
			else
			{
				Vector3 velocity = this.rigidbody.velocity;
				// Adds to the current vertical velocity rather than replacing it, so a second jump
				// while rising goes higher.
				velocity.y += JUMP_SPEED;
				if(this.rigidbody != null)
					this.rigidbody.velocity = velocity;
				
				followPosScript.updatePosition(myTransform.position);
			}
		}
	}
	
	/// <summary>
	/// Footsteps play only when sound is on, music is off and the goat is on the ground. A clip
	/// restarts once its timer passes AudioSpeed, so AudioSpeed acts as the step interval in
	/// seconds.
	/// </summary>
	void playMoveAudio()
	{
		if(MusicOn || !SoundOn)
		{
			return;
		}
		
		if(onGround)
		{
			if(isWalking)
			{
				if(walkAudioTimer > AudioSpeed)
				{
					audio.Stop();
					audio.clip = walkSounds[Random.Range(0, walkSounds.Length)];
					audio.Play();
					walkAudioTimer = 0f;
				}
			}
			else if(isRunning)
			{	
				if(runAudioTimer > AudioSpeed)
				{
					audio.Stop();
					audio.clip = runSounds[Random.Range(0, runSounds.Length)];
					audio.Play();
					runAudioTimer = 0f;
				}
			}
			else
			{
				audio.Stop();
			}
			
			walkAudioTimer += Time.deltaTime;
			runAudioTimer += Time.deltaTime;
		}
		else
		{
			audio.Stop();
		}
	}

	/// <summary>
	/// Rotates the stick vector by the difference between body yaw and camera yaw, so input is
	/// relative to the camera; when the two match, cameraRot is 0 and input passes through
	/// unchanged. deltaMove.y then picks the idle, walk, run or ram tier and sets horizontal
	/// desiredVelocity, or, on a ladder, the climb.
	/// </summary>
	void processMove(Vector2 deltaMove)
	{	
		float myRotY = moveCamera.rotationX;
		float rotY = myTransform.rotation.eulerAngles.y;

		float cameraRot = rotY - myRotY;
		cameraRot *= Mathf.Deg2Rad;

		Vector2 transformed = Vector2.zero;
		transformed.x = deltaMove.x * Mathf.Cos(cameraRot) - deltaMove.y * Mathf.Sin(cameraRot);
		transformed.y = deltaMove.x * Mathf.Sin(cameraRot) + deltaMove.y * Mathf.Cos(cameraRot);

		deltaMove = transformed;

		if(!onLadder)
		{
			// Turning is slowed to a quarter while backing up.
			if(deltaMove.y < -0.4f)
			{
				myTransform.RotateAround(Vector3.up, deltaMove.x * Time.deltaTime * ROTATE_SPEED * 0.25f);
			}
			else
			{
				myTransform.RotateAround(Vector3.up, deltaMove.x * Time.deltaTime * ROTATE_SPEED);
			}
			
			// A dead zone of ±0.01 counts as idle; animation changes are skipped while the ram
			// animation plays.
			if(deltaMove.y <= 0.01 && deltaMove.y >= -0.01)
			{
				raming = false;
				if(!animateRam)
				{
					animation.CrossFade("idleBreathe");
					isRunning = false;
					isWalking = false;
				}
				audio.Stop();
			}
			else if(deltaMove.y <= 0.5f)
			{
				raming = false;
				if(!animateRam)
				{
					animation.CrossFade("walk");
					animation["run"].speed = deltaMove.y * 1.5f;
					AudioSpeed = 1.0f - deltaMove.y;
				}
				isRunning = false;
				isWalking = true;
				playMoveAudio();
			}
			else if(deltaMove.y <= 0.9f)
			{
				raming = false;
				if(!animateRam)
				{
					if(fuckedUp)
					{
						animation.CrossFade("runFuckedUp");
					}
					else
					{
						animation.CrossFade("run");
					}
					animation["run"].speed = deltaMove.y * 2.5f;
					AudioSpeed = 0.4f;
				}
				isRunning = true;
				isWalking = false;
				playMoveAudio();
			}
			else if(deltaMove.y > 0.9f)
			{
				raming = true;
				if(!animateRam)
				{
					if(fuckedUp)
					{
						animation.CrossFade("runFuckedUp");
					}
					else
					{
						animation.CrossFade("run");
					}
					animation["run"].speed = deltaMove.y * 2.5f;
				}
				isRunning = true;
				isWalking = false;
				AudioSpeed = 1.0f;
				playMoveAudio();
			}
		

			// Only x and z are written, so gravity and jumps keep control of y.
			Vector3 velocityDelta = transform.forward * deltaMove.y * RUN_SPEED;
			desiredVelocity.x = velocityDelta.x;
			desiredVelocity.z = velocityDelta.z;

			// Tells the camera whether the body is moving.
			if(Mathf.Abs(deltaMove.y) > 0.0001f)
			{
				moveCamera.isMoving = true;
			}
			else
			{
				moveCamera.isMoving = false;
			}
		}
		else
		{
			// On a ladder there is no turning, and backward input below -0.01 also reaches the run
			// branch.
			if(deltaMove.y <= 0.01 && deltaMove.y >= -0.01)
			{
				raming = false;

				animation.CrossFade("idleBreathe");
				isRunning = false;
				isWalking = false;
				audio.Stop();
			}
			else if(deltaMove.y <= 0.98f)
			{
				raming = false;
				
					if(fuckedUp)
					{
						animation.CrossFade("runFuckedUp");
					}
					else
					{
						animation.CrossFade("run");
					}
					animation["run"].speed = deltaMove.y * 2.5f;
					AudioSpeed = 0.4f;
				isRunning = true;
				isWalking = false;
				playMoveAudio();
			}
			
			// Pulling almost fully back (below -0.95) leaves the ladder and restores gravity.
			// Otherwise the goat climbs along the ladder's up axis at 40% of RUN_SPEED, replacing
			// all three components; y 0.5 with RUN_SPEED 10 gives 2 units/s.
			if(deltaMove.y < -0.95f)
			{
				onLadder = false;
				rigidbody.useGravity = true;
			}
			else
			{
				Vector3 velocityDelta = ladderTransform.up * deltaMove.y * RUN_SPEED * 0.4f;
				desiredVelocity = velocityDelta;
			}
		}
		
		followPosScript.updatePosition(myTransform.position);
		
		lastSpeed = deltaMove.y;
	}

	/// <summary>
	/// Steers the ragdoll after death by pushing its root along the player transform's flattened
	/// forward and right axes. Push strength is tiered by squared speed: strong below 40, moderate
	/// below 150, base FORCE up to 500, a quarter above 500 and a twentieth above 1000. The ragdoll
	/// therefore accelerates quickly from rest and gains little once fast.
	/// </summary>
	void processRagdollMove(Vector2 deltaMove)
	{		
		Vector3 forward = playerTransform.forward;
		// A small upward component before normalizing gives each push a slight lift.
		forward.y = 0.03f;
		forward = forward.normalized;
		
		Vector3 right = playerTransform.right;
		right.y = 0.03f;
		right = right.normalized;

		
		float currentVelocity = ragdollRigidbody.velocity.sqrMagnitude;
		
		float yPower = FORCE;
		float xPower = FORCE;
		if(currentVelocity < 40)
		{
			yPower = 10 * FORCE;
			xPower = 10 * FORCE;

			// Near rest, mostly sideways input gets a weaker sideways push.
			if(Mathf.Abs(deltaMove.x) > Mathf.Abs(deltaMove.y))
			{
				xPower = 2.5f * FORCE;
			}
		}
		else if(currentVelocity < 150)
		{
			yPower = 4 * FORCE;
			xPower = 2.5f * FORCE;
		}
		else if(currentVelocity > 1000)
		{
			yPower = 0.05f * FORCE;
			xPower = 6 * yPower;
		}
		else if(currentVelocity > 500)
		{
			yPower = 0.25f * FORCE;
			xPower = 3 * yPower;
		}

		// Pulling back mostly brakes: the sideways push drops to 15% and the backward push is
		// raised at low speed.
		if(deltaMove.y < -0.18f)
		{
			xPower = 0.15f * xPower;
			
			if(currentVelocity < 50)
			{
				yPower = 2.2f * FORCE;
			}
			else if(currentVelocity < 150)
			{
				yPower = FORCE;
			}
		}
		
		// VelocityChange ignores mass; multiplying by fixedDeltaTime turns the power into a
		// per-step amount.
		Root.rigidbody.AddForce(forward * Time.fixedDeltaTime * deltaMove.y * yPower, ForceMode.VelocityChange);
		Root.rigidbody.AddForce(right * Time.fixedDeltaTime * deltaMove.x * xPower, ForceMode.VelocityChange);

	
		moveCamera.isMoving = true;
	}

	/// <summary>
	/// Routes joystick input to ragdoll or body steering depending on the death state, and ignores
	/// it while paused.
	/// </summary>
	void On_JoystickMove(MovingJoystick move)
	{
		if(PointController.GetInstance().gamePaused)
			return;

		if(gameOver)
		{
			processRagdollMove(move.joystick.JoystickValue);
		}
		else
		{
			processMove(move.joystick.JoystickValue);
		}		
	}
	
	/// <summary>
	/// Releasing the stick returns the live body to idle and stops horizontal motion; the ragdoll
	/// is left to coast.
	/// </summary>
	void On_JoystickMoveEnd(MovingJoystick move)
	{	
		if(PointController.GetInstance().gamePaused)
			return;

		if(!gameOver)
		{
			processMove(Vector2.zero);
		}
		moveCamera.isMoving = false;
		
		desiredVelocity.x = 0;
		desiredVelocity.z = 0;
	}

	// Update is called once per frame
	void Update()
	{
		// After death, points playerTransform's forward horizontally away from the camera, toward
		// a point extrapolated from playerTransformNew by a factor of 100 (10 when nearly still).
		// The camera's look point is then turned to match that yaw.
		if(playerTransformNew != null && gameOver)
		{
			float ROTATION = RAGDOLL_ROTATE_SPEED;

			float tempSpeed = ragdollRigidbody.velocity.sqrMagnitude;

			if(tempSpeed < 40)
			{
				ROTATION *= 0.1f;
			}
			
			Vector3 newPosition = (playerTransformNew.position - playerTransform.position) * ROTATION + playerTransform.position;
			
			Vector3 target = newPosition - cameraTransform.position;
			target.y = 0;

			playerTransform.forward = target;
			
			moveCamera.lookAtPoint.rotation = Quaternion.Euler(moveCamera.lookAtPoint.rotation.eulerAngles.x, playerTransform.rotation.eulerAngles.y, 0);
		}

		// On PC the keyboard is polled every frame and passes a zero move to processMove when no
		// key is held.
		if(moveCamera.isPC)
		{
			handleKeyboard();
		}

		if(gameOver)
		{
			followPosScript.updatePosition(cp.transform.position);
		}
		else
		{
			followPosScript.updatePosition(myTransform.position);
		}
		
		// Past this point only the live body is driven.
		if(gameOver == true)
			return;
		
		Vector3 velocity = rigidbody.velocity;
		velocity.x = desiredVelocity.x;
		velocity.z = desiredVelocity.z;

		// Gravity is off on a ladder, so vertical velocity comes from input there.
		if(onLadder)
		{
			velocity.y = desiredVelocity.y;
		}

		rigidbody.velocity = velocity;
	}
	
	/// <summary>
	/// Hands the camera to the ragdoll: it orbits playerTransform with half the follow damping,
	/// which revive() doubles back.
	/// </summary>
	void changeCameraToGameOver()
	{
		gameOver = true;
		moveCamera.rotateAroundTransform = playerTransform.transform;
		moveCamera.damping = moveCamera.damping;
		moveCamera.followDamping = moveCamera.followDamping / 2.0f;

		
		moveCamera.switchToRagdoll(playerTransform.rotation);
	}
	
	//	Handling keyboard input (debug purpose)
	void handleKeyboard()
	{
		// w gives full forward (ram tier), e a walk at 0.35 and s full reverse; the keys are
		// exclusive in the order listed.
		Vector2 deltaMove = Vector2.zero;
			
		if(Input.GetKey("w"))
		{
			deltaMove.y = 1.0f;
		}
		else if(Input.GetKey("e"))
		{
			deltaMove.y = 0.35f;
		}
		else if(Input.GetKey("s"))
		{
			deltaMove.y = -1.0f;
		}
		
		if(Input.GetKey("a"))
		{
			deltaMove.x = -1.0f;
		}
		else if(Input.GetKey("d"))
		{
			deltaMove.x = 1.0f;
		}
		
		processMove(deltaMove);
	}
	
	/// <summary>
	/// Restores the live goat where the ragdoll lies. It re-enables body physics and animation,
	/// turns the limb colliders off, moves the body to the root's position and faces it along the
	/// camera's yaw. The camera is then set 1.4 units away along its current direction, and its
	/// angles are synced. The controller's revive flag is cleared even when the goat is not dead.
	/// </summary>
	public void revive()
	{
		if(gameOver)
		{
			gravityGun.pickUpIfAvailable();
			
			gameOver = false;
			
			freeMode = true;
			
			rigidbody.isKinematic = false;
			
			moveCamera.followDamping = moveCamera.followDamping  * 2.0f;
			
			followPosition.transform.localRotation = Quaternion.identity;
			
			moveCamera.rotateAroundTransform = myTransform;
			
			animation.enabled = true;
			
			desiredVelocity = Vector3.zero;
		
			Root.collider.enabled = false;
			Head.collider.enabled = false;
			LeftArm.collider.enabled = false;
			LeftForeArm.collider.enabled = false;
			RightArm.collider.enabled = false;
			RightForeArm.collider.enabled = false;
			Spine.collider.enabled = false;
			LeftCalf.collider.enabled = false;
			LeftHorseLink.collider.enabled = false;
			RightCalf.collider.enabled = false;
			RightHorseLink.collider.enabled = false;
			Neck.collider.enabled = false;
			
			// The root's world position is read before its local position is reset, so the body
			// lands where the ragdoll lay.
			Vector3 position = Root.transform.position;
			
			Root.transform.localPosition = Vector3.zero;
			
			myTransform.position = position;
			
			myTransform.rotation = Quaternion.Euler(0, _camera.transform.rotation.eulerAngles.y, 0);
			
			followPosScript.updatePosition(myTransform.position);
			
			cameraTransform.localPosition = cameraTransform.localPosition.normalized * 1.4f;
			
			cameraTransform.LookAt(followPosition.transform.position + Vector3.up * 0.5f);
			
			moveCamera.rotationX = cameraTransform.rotation.eulerAngles.y;
			moveCamera.rotationY = cameraTransform.localRotation.eulerAngles.x;
			
			// Undoes the trigger set in die(), so the body collides physically again.
			collider.isTrigger = false;
			
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			
			// Damage resets to zero for a fresh life.
			hit = 0;
			
			currentMove = Vector2.zero;
		}
		PointController.GetInstance().setRivive(false);
	}
	
	/// <summary>
	/// Switches to the ragdoll. It hands over the camera, zeroes limb velocities, enables the limb
	/// colliders, and makes the body collider a trigger and the body kinematic so the body no
	/// longer collides physically. After 0.1 s a coroutine disables animation and launches the
	/// root. Returns the root rigidbody.
	/// </summary>
	public Rigidbody die()
	{
		changeCameraToGameOver();
		
		gameOver = true;
		
		Head.rigidbody.velocity = Vector3.zero;
		LeftArm.rigidbody.velocity = Vector3.zero;
		LeftForeArm.rigidbody.velocity = Vector3.zero;
		RightArm.rigidbody.velocity = Vector3.zero;
		RightForeArm.rigidbody.velocity = Vector3.zero;
		Spine.rigidbody.velocity = Vector3.zero;
		LeftCalf.rigidbody.velocity = Vector3.zero;
		LeftHorseLink.rigidbody.velocity = Vector3.zero;
		RightCalf.rigidbody.velocity = Vector3.zero;
		RightHorseLink.rigidbody.velocity = Vector3.zero;
		Neck.rigidbody.velocity = Vector3.zero;
		
		Head.rigidbody.angularVelocity = Vector3.zero;
		LeftArm.rigidbody.angularVelocity = Vector3.zero;
		LeftForeArm.rigidbody.angularVelocity = Vector3.zero;
		RightArm.rigidbody.angularVelocity = Vector3.zero;
		RightForeArm.rigidbody.angularVelocity = Vector3.zero;
		Spine.rigidbody.angularVelocity = Vector3.zero;
		LeftCalf.rigidbody.angularVelocity = Vector3.zero;
		LeftHorseLink.rigidbody.angularVelocity = Vector3.zero;
		RightCalf.rigidbody.angularVelocity = Vector3.zero;
		RightHorseLink.rigidbody.angularVelocity = Vector3.zero;
		Neck.rigidbody.angularVelocity = Vector3.zero;
		
		Root.collider.enabled = true;
		Head.collider.enabled = true;
		LeftArm.collider.enabled = true;
		LeftForeArm.collider.enabled = true;
		RightArm.collider.enabled = true;
		RightForeArm.collider.enabled = true;
		Spine.collider.enabled = true;
		LeftCalf.collider.enabled = true;
		LeftHorseLink.collider.enabled = true;
		RightCalf.collider.enabled = true;
		RightHorseLink.collider.enabled = true;
		Neck.collider.enabled = true;
		
		collider.isTrigger = true;
		
		rigidbody.isKinematic = true;
		
		StartCoroutine("turnOffAnimation");
		
		raming = false;
		
		return Root.rigidbody;
	}

	/// <summary>
	/// Leaving a ladder restores gravity; leaving a noDmg surface clears onGround.
	/// </summary>
	void OnCollisionExit(Collision col)
	{
		if(col.transform.tag == "noDmg")
		{
			onGround = false;
		}
		else if(col.transform.tag == "ladder")
		{
			onLadder = false;
			ladderTransform = col.transform;
			rigidbody.useGravity = true;
		}
	}

	/// <summary>
	/// Classifies each contact by tag: ground tags, invisible walls and balloons return early, and
	/// the rest fall through to the ram check. While alive and ramming, an indestructible object
	/// adds 10 to hit and anything else adds 1 plus an explosion push, so with LIFE 100 ten
	/// indestructible rams kill.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		Transform tr = col.transform;
		string tag = tr.tag;

		if(tag == "ladder")
		{
			// Gravity is off while climbing; processMove supplies the vertical velocity.
			onLadder = true;
			ladderTransform = col.transform;
			rigidbody.useGravity = false;	
		}
		else if(tag == "noDmg" || tag == "freeCollider" || tag == "car")
		{
			onGround = true;
			return;
		}
		else if(tag == "invisibleWall")
		{
			// The flag and the notification happen only on the first invisible wall touch.
			if(!fuckedUp)
			{
				fuckedUp = true;
				PointController.GetInstance().fuckedUp();
			}
			return;
		}
		else if(tag == "elephant")
		{
			// The push grows with the distance between the two positions and with RAM_FORCE, and
			// it happens whether or not the goat is ramming.
			col.rigidbody.AddForce((tr.position - myTransform.position) * 5.0f * RAM_FORCE, ForceMode.VelocityChange);
	
			Points pt = col.gameObject.GetComponent<Points>();
        	if(pt != null)
			{
            	pt.playSound();
			}
		}
		else if(tag == "balloon")
        {
			PointController.GetInstance().balloonPeople();
			return;
		}
		else if(tag != "indestructible")
		{
			Points pt = col.gameObject.GetComponent<Points>();
            if(pt != null)
			{
                pt.playSound();
			}
		}
		
		if(gameOver == false)
		{
			if(raming)
			{
				animateRaming();
						
				if(tag == "indestructible")
				{	
					hit += 10;
					
					if(SoundOn)
					{
						NGUITools.PlaySound(goatSounds[Random.Range(0, goatSounds.Length)]);
					}

				}
				else
				{
					hit++;
					
					Rigidbody tempBody = col.rigidbody;
					if(tempBody != null)
						tempBody.AddExplosionForce(RAM_FORCE, myTransform.position, 0);
				}
			}
			// Checked on every contact that reaches this point while alive, ramming or not.
			if(hit >= LIFE)
			{
				die();
				if(!MissionMode)
				{
					// Revive is offered only outside mission mode.
					PointController.GetInstance().setRivive(true);
				}
				PointController.GetInstance().GameOver();
				if(SoundOn)
				{
					NGUITools.PlaySound(goatDeathSounds[Random.Range(0, goatDeathSounds.Length)]);
				}
			}
		}
	}
	
	/// <summary>
	/// Guards the ram animation; while it is true, processMove leaves the current animation alone.
	/// </summary>
	bool animateRam = false;
	public void animateRaming()
	{
		if(animateRam)
			return;
		
		animateRam = true;
		
		animation.CrossFade("ramAttack");
		StartCoroutine(fadeRaming(0.5f));
	}
	
	/// <summary>
	/// Ends the ram animation after the given delay and returns to idle.
	/// </summary>
	IEnumerator fadeRaming(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		animateRam = false;
		
		animation.CrossFade("idleBreathe");
		StopCoroutine("fadeRaming");
	}
	
	/// <summary>
	/// Applies the same force to each limb except Root, whereas setVelocityAll includes Root.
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
		Neck.rigidbody.AddForce(pow, mode);
	}
	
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
		Neck.rigidbody.velocity = vel;
	}
	
	
	/// <summary>
	/// Called once per second from Awake; refunds one jump and never goes below zero.
	/// </summary>
	void addJump()
	{
		if(jump > 0)
		{
			jump --;
		}
	}
	
	/// <summary>
	/// Waits 0.1 s, then gives the root an upward velocity change of 300 and stops animation,
	/// leaving the limbs to physics.
	/// </summary>
	IEnumerator turnOffAnimation()
	{
		yield return new WaitForSeconds(0.1f);
		Root.rigidbody.AddForce(Vector3.up * 300, ForceMode.VelocityChange);
		animation.enabled = false;
	}

	/// <summary>
	/// Runs every five seconds. While alive there is a 1 in 4 chance of a bleat, which also adds
	/// one hit but never lets hit reach LIFE (with LIFE 100, hit stops at 99). After death there is
	/// a 1 in 2 chance of a bleat with no damage.
	/// </summary>
	void playSound()
	{
		if(SoundOn)
		{
			if(!gameOver)
			{
				if(Random.Range(0, 4) == 0)
				{
					NGUITools.PlaySound(goatSounds[Random.Range(0, goatSounds.Length)]);	
					if(hit + 1 < LIFE)
						hit++;
				}
			}
			else
			{
				if(Random.Range(0, 2) == 0)
				{
					NGUITools.PlaySound(goatSounds[Random.Range(0, goatSounds.Length)]);	
				}
			}
		}
	}
}
