/*
 * Runs a character as a state machine over Unity's legacy Animation, Rigidbody and AudioSource
 * components, with iTween for path patrols. changeState is the one place that switches behaviour.
 * It cancels every pending Invoke timer on this component, recomputes whether obstacle raycasts
 * are allowed, starts the new state's animation, and schedules that state's timed callbacks.
 * Update picks a target direction for the current state each frame and hands it to Moving, which
 * turns the character and stores a velocity. FixedUpdate applies that velocity only if Moving ran
 * since the last Update began. Timed checks such as checkIfShouldRun, checkIfShouldChase and
 * checkIfShouldStop call back into changeState, so states change both from outside callers and
 * from these timers.
 */
using UnityEngine;
public class NPC_AI : MonoBehaviour
{
/// <summary>
/// Update drives movement only in FreeRoam, Chase, FakeTween, Follow, Run and RandomRun. Tween is
/// moved by iTween, and Normal, Idle and Dead leave the rigidbody to itself.
/// </summary>
public enum AiState
{
Normal,
Follow,
Run,
RandomRun,
Chase,
Tween,
FakeTween,
FreeRoam,
Idle,
Dead
}
/// <summary>
/// Start passes the inspector value to changeState. Other code should also go through changeState,
/// because assigning state directly skips its animation and timer setup.
/// </summary>
public AiState state;
/// <summary>
/// Squared distance, so the reach radius is 1 unit. checkIfTargetIsNear compares it on the
/// horizontal plane only.
/// </summary>
private float requiredSqrDistanceToChangeTarget = 1f;
public bool runningAwayEnabled;
public bool chasingEnabled;
/// <summary>
/// Squared full 3D distance: the default 4 catches within 2 units.
/// </summary>
public float requiredSqrDistanceToCatchTarget = 4f;
public GameObject catchReceiver;
public string catchFunctionName;
/// <summary>
/// These check flags only decide whether the periodic checks fire. runningAwayEnabled and
/// chasingEnabled decide whether toggleRun and toggleChase act at all.
/// </summary>
public bool runningAwayCheckEnabled;
public bool chasingCheckEnabled;
public bool stopCheckEnabled;
public bool isRunRandom;
/// <summary>
/// Period in seconds of the run, chase and stop checks.
/// </summary>
public float runningCheckFrequency = 1f;
public float speed = 6f;
public float turnSpeed = 4f;
public float runSpeed = 6f;
public float chasingSpeed = 6f;
public bool isFreeRoamSphereLimited;
/// <summary>
/// Radius of the circle around startPosition. Sphere-limited roam targets sit on its edge because
/// the offset is normalized.
/// </summary>
public float freeRoamLimitDistance = 5f;
private Vector3 startPosition;
public Transform followObject;
public float followSpeed = 6f;
public float followMaxSpeed = 12f;
public bool randomFollow;
public float followRandomRadius = 3f;
/// <summary>
/// Used both as the refresh period in seconds and as the divisor that turns distance into follow
/// speed.
/// </summary>
public float constantFollowFrequency = 1f;
public float runRandomRadius = 10f;
/// <summary>
/// Random redirect intervals fall between runRandomMinTime and runRandomMaxTime seconds.
/// runRandomMaxTime times runSpeed is also the length of each random run leg.
/// </summary>
public float runRandomMaxTime = 3f;
public float runRandomMinTime = 1f;
public float tweenSpeed = 4f;
/// <summary>
/// When greater than 0, each pass of the iTween path takes this many seconds; at 0, tweenSpeed sets
/// the pace instead.
/// </summary>
public float tweenTime;
public bool modifyAnimationSpeed;
public string TWEEN_ANIMATION_NAME = "DEFAULT";
public string RUN_ANIMATION_NAME = "DEFAULT";
public string CHASE_ANIMATION_NAME = "DEFAULT";    
public string NORMAL_ANIMATION_NAME = "DEFAULT";
public string IDLE_ANIMATION_NAME = "DEFAULT";  
public string WALK_ANIMATION_NAME = "DEFAULT"; 
/// <summary>
/// Each multiplier scales animation playback against movement speed. For example, 0.22 × runSpeed 6
/// plays the run clip at 1.32×.
/// </summary>
public float tweenAnimationMultiplayer = 0.8f;
public float normalAnimationMultiplayer = 1f;
public float runAnimationMultiplayer = 0.22f;
public float chaseAnimationMultiplayer = 0.22f;
public float idleAnimationMultiplayer = 1f;
public float walkAnimationMultiplayer = 1f;
private float tempFollowSpeed;
/// <summary>
/// Must name an existing iTweenPath for the Tween state to move.
/// </summary>
public string PATH_NAME = "<WPISZ TO KONIECZNIE!>";
public FakeTweenPath fakePath;
private int fakePathPoint = 0;
public float sight = 10f;
public float randomRunDistance = 30;
public float maxDistance = 80;
/// <summary>
/// Squared copies are recomputed from sight, randomRunDistance and maxDistance in Start. Changing
/// those fields later has no effect.
/// </summary>
private float sqrSight = 100f;
private float sqrRandomRunDistance = 900;
private float sqrMaxDistance = 6400;
/// <summary>
/// Shared movement target for FreeRoam, FakeTween, Follow, RandomRun and random Run. It is
/// rewritten by whichever timer or path step the current state uses.
/// </summary>
private Vector3 goToPosition;
/// <summary>
/// Starts as the object tagged "Player". chaseObject(Transform) can replace it, and it is both the
/// chase target and the threat to run from.
/// </summary>
private Transform player;
public float rayDistance = 1f;
public float shoulderMultiplier = 0.4f;
public float enemyHeight = 0.1f;
private bool playerFound;
private Transform myTransform;
private Rigidbody myRigidbody;
/// <summary>
/// Written by Moving. FixedUpdate overwrites its y with the rigidbody's own vertical velocity so
/// gravity keeps acting.
/// </summary>
private Vector3 desiredVelocity = Vector3.zero;
public LayerMask chasingMask;
private RaycastHit hit;
/// <summary>
/// When running, chasing or dying starts, this collider is enabled, given a Rigidbody if it lacks
/// one, and unparented, so it drops free.
/// </summary>
public Collider cargo;
/// <summary>
/// Set true only by resetRaycastsEnabled on NEW_HIGH or NEW_MEDIUM quality. Everywhere else it is
/// only cleared.
/// </summary>
private bool raycastsEnabled;
public bool disableRunningOnLowQuality;
public AudioClip[] screamAudio;
public bool disableRaycastsOnLowQuality = true;
public bool disableRaycastsOnRoaming = true;
public bool disableRaycastsOnFakeTween = true;
public bool disableRaycastsOnFollow = true;
private bool correctVelocity = false;
/// <summary>
/// Squared thresholds, the player reference, animation names and the AudioSource must all be ready
/// before changeState(state), because the initial state may start animations, screams or checks
/// straight away.
/// </summary>
void Start ()
{
    resetRaycastsEnabled();
    
    GameObject playerReference = GameObject.FindGameObjectWithTag ("Player");
    if (playerReference != null)
    {
        player = playerReference.transform;
    }
    
    myTransform = transform;
    myRigidbody = rigidbody;
    startPosition = myTransform.position;
    playerFound = false;
    sqrSight = sight * sight;
    sqrMaxDistance = maxDistance * maxDistance;
    sqrRandomRunDistance = randomRunDistance * randomRunDistance;
    goToPosition = myTransform.position;
    if(player != null)
    {
        playerFound = true;
    }
    
    setAnimationNamesAndSpeeds();
    
    // Only runners and chasers get an AudioSource, before changeState, as Update in Run and
    // RandomRun and the toggles use audio without a null check.
    if (runningAwayEnabled || chasingEnabled)
    {
        gameObject.AddComponent<AudioSource>();
        audio.dopplerLevel = 0f;
        audio.minDistance = 3f;
        // Linear rolloff fades screams to silence at 66 units.
        audio.maxDistance = 22f*3;
        audio.rolloffMode = AudioRolloffMode.Linear;
    }
    
    changeState(state);
    
    
    // GetInt returns -1 when the key is missing, so only a stored 1 disables the checks. Timers
    // that changeState already scheduled keep firing but return early on these flags.
    if (PlayerPrefs.GetInt("INVISIBLE_GOAT", -1) == 1)
    {
        runningAwayCheckEnabled = false;
        chasingCheckEnabled = false;
    }
}

/// <summary>
/// With no QUALITY key, raycasts are off. On other quality values, disableRunningOnLowQuality also
/// clears runningAwayCheckEnabled for good, since nothing here sets it back.
/// </summary>
private void resetRaycastsEnabled()
    {
        if (PlayerPrefs.HasKey("QUALITY"))
        {
            string QUALITY = PlayerPrefs.GetString("QUALITY");
            if (QUALITY == "NEW_HIGH" || QUALITY == "NEW_MEDIUM")
            raycastsEnabled = true;
            else
            {
                if (disableRunningOnLowQuality)
                runningAwayCheckEnabled = false;
                if (disableRaycastsOnLowQuality)
                raycastsEnabled = false;
            }
        }
        else
        raycastsEnabled = false;
    }


/// <summary>
/// Replaces "DEFAULT" placeholders with fixed clip names, then, if enabled, sets playback speeds
/// and skips clips the Animation lacks. The chase clip scales with runSpeed, not chasingSpeed. For
/// the tween clip, tweenTime 0 gives 0.8 × 4 = 3.2; otherwise it plays at 0.8.
/// </summary>
private void setAnimationNamesAndSpeeds()
{
    if (WALK_ANIMATION_NAME == "DEFAULT")
WALK_ANIMATION_NAME = "walk";
    
    if (NORMAL_ANIMATION_NAME == "DEFAULT")
    NORMAL_ANIMATION_NAME = "idle1";
    
    if (IDLE_ANIMATION_NAME == "DEFAULT")
    IDLE_ANIMATION_NAME = "idle1";


    if (RUN_ANIMATION_NAME == "DEFAULT")
    RUN_ANIMATION_NAME = "run_panik";
    
    
    if (CHASE_ANIMATION_NAME == "DEFAULT")
    CHASE_ANIMATION_NAME = "run";
    
    
    if (TWEEN_ANIMATION_NAME == "DEFAULT")
    TWEEN_ANIMATION_NAME = "walk";
    
    
    if (modifyAnimationSpeed)
    {
        if (animation[WALK_ANIMATION_NAME] != null)
        animation[WALK_ANIMATION_NAME].speed = walkAnimationMultiplayer * speed;
        if (animation[IDLE_ANIMATION_NAME] != null)
        animation[IDLE_ANIMATION_NAME].speed = idleAnimationMultiplayer;
        if (animation[NORMAL_ANIMATION_NAME] != null) 
        animation[NORMAL_ANIMATION_NAME].speed = normalAnimationMultiplayer;
        if (animation[RUN_ANIMATION_NAME] != null) 
        animation[RUN_ANIMATION_NAME].speed = runAnimationMultiplayer * runSpeed;
        if (animation[CHASE_ANIMATION_NAME] != null) 
        animation[CHASE_ANIMATION_NAME].speed = chaseAnimationMultiplayer * runSpeed;
        if (animation[TWEEN_ANIMATION_NAME] != null) 
        {
            if (tweenTime == 0)
            animation[TWEEN_ANIMATION_NAME].speed = tweenAnimationMultiplayer * tweenSpeed;
            else
            animation[TWEEN_ANIMATION_NAME].speed = tweenAnimationMultiplayer;
        }
    }
}

/// <summary>
/// CancelInvoke stops every timer on this component, including self-rescheduling loops like
/// changeRandomDirection, so each state restarts what it needs. Leaving Tween only stops the iTween
/// move. Otherwise, entering a non-running, non-chasing state schedules the run check, or the chase
/// check if running checks are off.
/// </summary>
public void changeState(AiState newState)
{
    CancelInvoke();
    
    resetRaycastsEnabled();
    
    if(newState != AiState.Tween && state == AiState.Tween)
    {
        toggleTween(false);
    }else if(newState != AiState.Run && newState != AiState.Chase && newState != AiState.RandomRun)
    {
        toggleRun(false,false);
        toggleChase(false);
        if (runningAwayCheckEnabled)
        InvokeRepeating("checkIfShouldRun",runningCheckFrequency, runningCheckFrequency);
        else if(chasingCheckEnabled)
        InvokeRepeating("checkIfShouldChase",runningCheckFrequency, runningCheckFrequency);
    }
    
    switch (newState)
    {
        case AiState.Normal:
        animation.clip = animation.GetClip(NORMAL_ANIMATION_NAME);
        animation.Play();
        break;
        case AiState.Idle:
        animation.clip = animation.GetClip(IDLE_ANIMATION_NAME);
        animation.Play();
        break;
        case AiState.FreeRoam:
        if (animation[WALK_ANIMATION_NAME] != null && modifyAnimationSpeed)
        animation[WALK_ANIMATION_NAME].speed = walkAnimationMultiplayer * speed;
        animation.clip = animation.GetClip(WALK_ANIMATION_NAME);
        animation.Play();
        // Sets an initial target on the circle. Without the sphere limit, changeRandomDirection
        // replaces it below.
        changeTargetOnSphere();
        // Without the sphere limit the direction is picked again every few seconds.
        state = newState;
        if (!isFreeRoamSphereLimited)
        changeRandomDirection();
        if (disableRaycastsOnRoaming)
        raycastsEnabled = false;
        break;
        case AiState.Tween:
        // Without an iTweenPath the character falls back to Idle; state is set to Idle first so
        // the recursive call schedules the run or chase checks again.
        if(gameObject.GetComponent<iTweenPath>() != null)
        {
            toggleTween(true);
        }else
        {
            state = AiState.Idle;
            changeState(AiState.Idle);
            return;
        }
        break;
        case AiState.Chase:
        // If chasingEnabled is false, toggleChase returns early, yet the state still becomes Chase
        // and Update still steers toward player.
        toggleChase(true);
        if (stopCheckEnabled)
        InvokeRepeating("checkIfShouldStop",Random.value,runningCheckFrequency);
        break;
        case AiState.FakeTween:
        if (fakePath != null)
        {
            // The walk starts from the path point nearest the current position.
            fakePathPoint = fakePath.getNearestPoint(myTransform.position);
            goToPosition = fakePath.getPoint(fakePathPoint);
            animation.clip = animation.GetClip(TWEEN_ANIMATION_NAME);
            if (modifyAnimationSpeed && animation[TWEEN_ANIMATION_NAME] != null)
            animation[TWEEN_ANIMATION_NAME].speed = tweenSpeed * tweenAnimationMultiplayer;
            animation.Play();
        }else
        {
            state = state;
            changeState(AiState.Idle);
            return;
        }
        if (disableRaycastsOnFakeTween)
        raycastsEnabled = false;
        break;
        case AiState.Follow:
        animation.clip = animation.GetClip(WALK_ANIMATION_NAME);
        animation.Play();
        // Sets a target immediately, then refreshes it every constantFollowFrequency seconds.
        changeFollowPoint();
        if (disableRaycastsOnFollow)
        raycastsEnabled = false;
        InvokeRepeating("changeFollowPoint", constantFollowFrequency,constantFollowFrequency);
        break;
        case AiState.Run:
        // toggleRun schedules its own distance checks after another CancelInvoke, before the
        // optional stop check below is added.
        toggleRun(true,false);
        if (stopCheckEnabled)
        InvokeRepeating("checkIfShouldStop", Random.value,runningCheckFrequency);
        break;
        case AiState.RandomRun:
        // Set before toggleRun so its changeRandomDirection call sees RandomRun and picks a
        // target.
        state = newState;
        toggleRun(true,true);
        if (stopCheckEnabled)
        InvokeRepeating("checkIfShouldStop", Random.value,runningCheckFrequency);
        break;
        case AiState.Dead:
        
        if (audio != null)
        Destroy(audio);
        
        if (cargo != null)
        {
            cargo.enabled = true;
            if (cargo.gameObject.GetComponent<Rigidbody>() == null)
            cargo.gameObject.AddComponent<Rigidbody>();
            
            cargo.transform.parent = null;
        }
        break;
    }
    // Final assignment for every case. The earlier assignments only matter to methods called
    // inside the switch.
    state = newState;
}

void Update ()
{
    // Cleared every frame so FixedUpdate applies desiredVelocity only after a moving state called
    // Moving.
    correctVelocity = false;
    switch (state)
    {
        case AiState.Normal:
        break;
        case AiState.Dead:
        break;
        case AiState.Idle:
        break;
        case AiState.FreeRoam:
        if (isFreeRoamSphereLimited && checkIfTargetIsNear())
        {
            changeTargetOnSphere();
        }
        Moving( (goToPosition - myTransform.position).normalized,speed);
        break;
        case AiState.Tween:
        break;
        case AiState.Chase:
        if(checkIfChaseTargetIsNear())
        catchTarget();
        else
        Moving((player.position - myTransform.position).normalized,chasingSpeed);
        break;
        case AiState.FakeTween:
        if (checkIfTargetIsNear())
        {
            getNextPointOnPath();
        }
        Moving((goToPosition-myTransform.position).normalized, tweenSpeed);
        break;
        case AiState.Follow:
        Moving((goToPosition-myTransform.position).normalized, tempFollowSpeed);
        break;
        case AiState.Run:
        if (player == null)
        return;
        
        // Re-rolls a scream whenever the previous one ends, when there are screams.
        if(screamAudio != null && screamAudio.Length > 0 && !audio.isPlaying)
        {
            audio.clip = screamAudio[Random.Range(0, screamAudio.Length)];
            audio.Play();
        }
        
        // isRunRandom follows the wandering target from changeRandomRunAwayDirection; otherwise it
        // heads straight away from player.
        if (isRunRandom)
        Moving((goToPosition - myTransform.position).normalized, runSpeed);
        else
        Moving((myTransform.position - player.position).normalized, runSpeed);
        break;
        case AiState.RandomRun:
        
        if(screamAudio != null && screamAudio.Length > 0 && !audio.isPlaying)
        {
            audio.clip = screamAudio[Random.Range(0, screamAudio.Length)];
            audio.Play();
        }
        
        Moving((goToPosition-myTransform.position).normalized, runSpeed);
        break;
    }
}

    private void getNextPointOnPath()
    {
        // FakeTweenPath decides the order of points, including what follows the last one.
        fakePathPoint = fakePath.getNextPoint(fakePathPoint);
        goToPosition = fakePath.getPoint(fakePathPoint);
    }
    
    void FixedUpdate()
    {
        // Kinematic bodies are moved by other code and are left alone.
        if (myRigidbody.isKinematic)
        return;
        
        if (!correctVelocity)
        return;
        
        desiredVelocity.y = myRigidbody.velocity.y;
        myRigidbody.velocity = desiredVelocity;
    }

/// <summary>
/// Casts forward from the left shoulder, the right shoulder and their midpoint, all raised by
/// enemyHeight, and the first hit wins. A hit adds 20 × the surface normal to the heading and
/// zeroes speed for this frame. For example, a heading of (0,0,1) against a wall with normal
/// (0,0,-1) becomes (0,0,-19), so the character turns around on the spot.
/// </summary>
void Moving(Vector3 lookDirection, float desiredSpeed)
{
    lookDirection.y = 0;

    Vector3 left = myTransform.position - myTransform.right * shoulderMultiplier + myTransform.up * enemyHeight;
    Vector3 right = myTransform.position + myTransform.right * shoulderMultiplier + myTransform.up * enemyHeight;
    Vector3 middle = (left + right) / 2;
    
    bool correctDirection = true;
    
    if (raycastsEnabled)
    {
        if (Physics.Raycast(left, myTransform.forward, out hit, rayDistance, chasingMask.value))
        {
            Debug.DrawLine(left,hit.point, Color.red);
            correctDirection = false;
            lookDirection = lookDirection+hit.normal*20;
        }else if (Physics.Raycast(right, myTransform.forward, out hit, rayDistance, chasingMask.value))
        {
            Debug.DrawLine(right,hit.point, Color.red);
            correctDirection = false;
            lookDirection = lookDirection+hit.normal*20;
        }else if (Physics.Raycast(middle, myTransform.forward, out hit, rayDistance, chasingMask.value))
        {
            Debug.DrawLine(middle, hit.point, Color.red);
            correctDirection = false;
            lookDirection = lookDirection+hit.normal*20;
        }else
        {
            Debug.DrawRay(left, myTransform.forward*rayDistance, Color.yellow);
            Debug.DrawRay(right, myTransform.forward*rayDistance, Color.yellow);
            Debug.DrawRay(middle, myTransform.forward*rayDistance, Color.yellow);
        }
    }
    
    // Below about 0.71 units per second (squared 0.5), a strong rightward bias is added, so a
    // stopped or blocked character turns right.
    if(myRigidbody.velocity.sqrMagnitude < 0.5f)
    {
        lookDirection = lookDirection + myTransform.right*15f;
    }
    
    Quaternion rotation = Quaternion.LookRotation (lookDirection);
    // Turns part of the way each frame. turnSpeed 4 at 60 fps moves about 6.7% of the remaining
    // angle per frame.
    myTransform.rotation = Quaternion.Slerp (myTransform.rotation, rotation, turnSpeed * Time.deltaTime );
    
    if (correctDirection)
    {
        // Velocity follows the current facing, not the requested direction, so the character moves
        // forward while still turning.
        desiredVelocity = myTransform.forward*desiredSpeed;
    }else
    {
        desiredVelocity = Vector3.zero;
    }
    correctVelocity = true;
}
    
    /// <summary>
    /// Only swaps the target. The parameterless overload is what enters Chase.
    /// </summary>
    public void chaseObject(Transform newTarget)
    {
        player = newTarget;
    }
    
    public void chaseObject()
    {
        changeState(AiState.Chase);
    }
    
    public void catchTarget()
    {
        // Both chase flags are cleared before Idle, so changeState does not schedule a new chase
        // check.
        chasingEnabled = false;
        chasingCheckEnabled = false;
        changeState(AiState.Idle);
        
        if (catchReceiver != null)
        Send (catchReceiver, catchFunctionName);
    }
    
    /// <summary>
    /// An empty name sends nothing, and a null receiver falls back to this object. The message
    /// carries this GameObject as its argument and raises no error when nothing handles it.
    /// </summary>
    void Send(GameObject receiver_, string fn) {
        if(string.IsNullOrEmpty(fn))
        return;
        
        if (receiver_ == null) 
        receiver_ = gameObject;
        
        receiver_.SendMessage(fn, gameObject, SendMessageOptions.DontRequireReceiver);
    }


    void checkIfShouldChase()
    {
        if (player == null)
        return;
        
        if (!chasingEnabled)
        return;
        
        if (!chasingCheckEnabled)
        return;
        
        // With the default sight of 10, anything within 10 units (squared 100) triggers a chase.
        if ((player.position - myTransform.position).sqrMagnitude < sqrSight)
        changeState(AiState.Chase);
    }
    
    
    void checkIfShouldRun()
    {
        if (player == null)
        return;
        
        
        if (!runningAwayCheckEnabled)
        return;
        
        if (!runningAwayEnabled)
        return;
        
        if ((player.position - myTransform.position).sqrMagnitude < sqrSight)
        changeState(AiState.Run);
    }
    
    /// <summary>
    /// Speed is distance divided by the refresh period, so the point is reached about when the next
    /// one is picked. For example, 6 units with period 1 gives 6, and 20 units is clamped to 12.
    /// The walk animation speed is set from the value before the clamp.
    /// </summary>
    public void changeFollowPoint()
    {
        if (randomFollow)
        {
            Vector2 randomVector = Random.insideUnitCircle;
            // A flat offset of followRandomRadius around the followed object.
            goToPosition = followObject.position + new Vector3(randomVector.x,0,randomVector.y).normalized*followRandomRadius;
        }else
        goToPosition = followObject.position;
        
        float tempDistance = (goToPosition - myTransform.position).magnitude;
        tempFollowSpeed = tempDistance / constantFollowFrequency;
        if (animation[WALK_ANIMATION_NAME] != null && modifyAnimationSpeed)
        animation[WALK_ANIMATION_NAME].speed = walkAnimationMultiplayer * tempFollowSpeed;
        if (tempFollowSpeed > followMaxSpeed)
        tempFollowSpeed = followMaxSpeed;
    }

    void checkIfShouldChangeToRandom()
    {
        // Called every 3 seconds by toggleRun's timer. Beyond randomRunDistance, the character
        // switches to undirected random running.
        if ((player.position - myTransform.position).sqrMagnitude > sqrRandomRunDistance)
        changeState(AiState.RandomRun);
    }
    
    void checkIfShouldStop()
    {
        // Beyond maxDistance, the character gives up and idles.
        if ((player.position - myTransform.position).sqrMagnitude > sqrMaxDistance)
        changeState(AiState.Idle);
    }
    
    bool checkIfTargetIsNear()
    {
        // Flattens the stored target to the character's own height, so the reach test and later
        // steering ignore height.
        goToPosition.y = myTransform.position.y;
        if ((myTransform.position-goToPosition).sqrMagnitude < requiredSqrDistanceToChangeTarget )
        return true;
        
        return false;
    }
    
    bool checkIfChaseTargetIsNear()
    {
        if ((myTransform.position - player.position).sqrMagnitude < requiredSqrDistanceToCatchTarget)
        return true;
        
        return false;
    }
    
    public void die()
    {
        runningAwayCheckEnabled= false;
        chasingCheckEnabled = false;
        changeState(AiState.Dead);
    }
    
    //TOGGLES
    
    public void toggleChase(bool willChase)
    {
        // Starting a chase drops cargo, plays a random scream and switches to the chase clip.
        // Stopping it only cancels timers.
        if (willChase)
        {
            if(!chasingEnabled)
            return;
            
            
            if (cargo != null)
            {
                cargo.enabled = true;
                if (cargo.gameObject.GetComponent<Rigidbody>() == null)
                cargo.gameObject.AddComponent<Rigidbody>();
                
                cargo.transform.parent = null;
            }
            
            if(screamAudio != null && screamAudio.Length > 0)
            {
                audio.clip = screamAudio[Random.Range(0, screamAudio.Length)];
                audio.Play();
            }
            
            animation.clip = animation.GetClip(CHASE_ANIMATION_NAME);
            animation.Play();
        }else
        {
            CancelInvoke();
        }
    }
    
    public void toggleRun(bool willRun, bool isRandom)
    {
        // Does nothing when willRun is false.
        if (willRun)
        {
            if(!runningAwayEnabled)
            return;
            
            
            if (cargo != null)
            {
                cargo.enabled = true;
                if (cargo.gameObject.GetComponent<Rigidbody>() == null)
                cargo.gameObject.AddComponent<Rigidbody>();
                cargo.transform.parent = null;
            }
            
            if(screamAudio != null && screamAudio.Length > 0)
            {
                audio.clip = screamAudio[Random.Range(0, screamAudio.Length)];
                audio.Play();
            }
            
            animation.clip = animation.GetClip(RUN_ANIMATION_NAME);
            animation.Play();
            
            if (isRandom)
            {
                // Starts the self-rescheduling random-direction loop.
                changeRandomDirection();
            }else
            {
                // Clears earlier timers, then adds checks at 3 s intervals starting at 3 s and at
                // 1.1 s.
                CancelInvoke();
                if (isRunRandom)
                changeRandomRunAwayDirection();
                
                InvokeRepeating("checkIfShouldChangeToRandom",3f,3f);
                InvokeRepeating("checkIfShouldStop",1.1f,3f);
            }
        }
    }
    
    public void changeTargetOnSphere()
    {
        Vector2 randomVector = Random.insideUnitCircle;
        // Normalizing the flat random vector puts the target on the circle's rim rather than
        // inside it.
        goToPosition = startPosition + new Vector3(randomVector.x,0,randomVector.y).normalized*freeRoamLimitDistance;
    }
    
    public void changeRandomDirection() //Must be cancelled when changing to other random
    {
        
        // Picks a flat random direction with a leg length of runRandomMaxTime × runSpeed (3 × 6 =
        // 18 units by default). It reschedules itself in every state until CancelInvoke.
        if(state == AiState.RandomRun || (state == AiState.FreeRoam && !isFreeRoamSphereLimited)) 
        {
            goToPosition = myTransform.position + new Vector3 (Random.value - 0.5f,0,Random.value - 0.5f).normalized* runRandomMaxTime * runSpeed; 
        }
        
        Invoke("changeRandomDirection",Random.value * (runRandomMaxTime - runRandomMinTime) + runRandomMinTime);
    }
    
    public void changeRandomRunAwayDirection()
    {
        Vector2 randomVector = Random.insideUnitCircle;
        // Target is runRandomRadius away from player plus a random offset of the same length, so
        // with radius 10 it lies up to 20 units off. It reschedules itself like
        // changeRandomDirection.
        goToPosition = myTransform.position +(myTransform.position -player.position).normalized*runRandomRadius + new Vector3(randomVector.x , 0, randomVector.y ).normalized * runRandomRadius;
        
        Vector3 secondaryGoToPosition = myTransform.position +(goToPosition - myTransform.position).normalized *runRandomMaxTime * runSpeed;
        Invoke("changeRandomRunAwayDirection",Random.value*(runRandomMaxTime - runRandomMinTime) + runRandomMinTime);
    }
    
    public void toggleTween(bool willTween)
    {
        if (willTween)
        {
            // iTween.Init is called before moveAgain starts the named "patrol" move that
            // toggleTween(false) stops.
            iTween.Init(gameObject);
            moveAgain();
            animation.clip = animation.GetClip(TWEEN_ANIMATION_NAME);
            animation.Play();
        }else
        {
            iTween.StopByName (gameObject,"patrol");
        }
    }
    
    private void moveAgain()
    {
        // oncomplete calls moveAgain, so the path loops until stopped. A positive tweenTime fixes
        // the duration; otherwise tweenSpeed sets the pace. Rotation follows the path about the y
        // axis only.
        if (tweenTime > 0)
        {
            iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(PATH_NAME), "name", "patrol", "time",tweenTime, "orienttopath", true, "easetype", iTween.EaseType.linear, "oncomplete", "moveAgain", "axis", "y"));
        }else
        {
            iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(PATH_NAME), "name", "patrol", "speed", tweenSpeed, "orienttopath", true, "easetype", iTween.EaseType.linear, "oncomplete", "moveAgain", "axis", "y"));
        }
    }
}
