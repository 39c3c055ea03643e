/*
 * Runs a stalker enemy around the player. Start parks the enemy far away and schedules
 * TeleportEnemy every 15 seconds. Update drains health while the enemy is visible or close behind
 * the player, restores it otherwise, drives a noise overlay from health and walks the enemy toward
 * the player while it is off screen. Each call to reduceDistance tightens the follow and teleport
 * distances, and the eighth call ends the game through SlenderController. The check methods
 * recompute the shared flags isOffScreen, isVisible and isInRange, which other methods then read,
 * so a check must run before its flag is used.
 */
using UnityEngine;
using System.Collections;

public class RandomMove : MonoBehaviour
{
    public float teleportDistance = 40;
    public float speed = 2.5f;
    public float followDistance = 2000;
    public bool isOffScreen;
    private float maxVisibleDistance = 25f;

    public GameObject player;
    private Transform playerTransform;
    private Transform enemyTransform;
    private AudioSource bamSoundSource;
    private AudioSource comingSoundSource;
    private AudioSource bonusComingSoundSource;
    private AudioSource preDieSoundSource;
    private AudioSource sadSoundSource;

    public UITexture noiseTexture;
    private Transform noiseTextureTransform;
    private bool noiseActive;

    public SlenderController slenderController;

    public float health = 100;
    private float damage = 17;
    private bool bamPlayed;

    private float reduceDistAmt = 3.1f;
    private float startingDistance = 2000f;
    private bool dead;

    private float firstPaperDistance = 25f;

    public bool isVisible;

    public bool isInRange;
    private float sqrDist;
    private float colDist = 5;

    public Vector3 newPos;
    public float alpha;

    private bool hasPlayedSeenSound;

    private float lastTime;

    /// <summary>
    /// page_count still holds the count from before this call. When it is 0, followDistance is set
    /// to 25 and the boom plays. When it is 7, the enemy is parked and its damage and speed are
    /// zeroed before the game ends. Otherwise followDistance drops by 3, or by 1 after five pages.
    /// </summary>
    public void reduceDistance() {
        noiseTextureTransform = noiseTexture.transform;
        int followDistanceStep = 3;
        if (page_count>5)
            followDistanceStep = 1;
        followDistance = followDistance - followDistanceStep;
        if (page_count==0) {
            followDistance = firstPaperDistance;
            slenderController.playSound("boom");
        }
        if (page_count==7) {
            health = 100;
            teleportDistance = 99999;
            speed = 0;
            enemyTransform.position = new Vector3(-9999,-9999,-9999);
            damage = 0;
            slenderController.gameOver();
        }
        pageTime = Time.time;
        page_count++;
        // Each call brings teleports 2 units closer: from 30, the enemy lands 24 units to the
        // player's side after three pages, before its sideways offset.
        teleportDistance--;
        teleportDistance--;
        gui_page_count = page_count;
        slenderController.collectedPage(gui_page_count + "/8");
    }

    private void Start() {
        noiseActive = false;
        finishTime = -1;
        // Teleports do nothing until page_count is above 0, so the enemy stays parked here until
        // then.
        transform.position = new Vector3(-9999,-9999,-9999);
        teleportDistance = 30f;
        gui_page_count = 0;
        page_count = 0;
        playerTransform = player.GetComponent<Transform>();
        enemyTransform = transform;

        // First teleport after 1 second, then one every 15 seconds.
        InvokeRepeating("TeleportEnemy", 1f, 15f);
        noise_number = 1;
        lastTime = Time.deltaTime;
        frame_counter = 0;
        start = true;
        startTime = Time.time;
    }

    private void CheckIfVisible()
    {
        CheckIfOffScreen();
        float cameraToEnemyDist = Vector3.Distance(playerTransform.position, enemyTransform.position);

        // Visible means within 35 units and inside the view cone computed by CheckIfOffScreen.
        if (cameraToEnemyDist < 35 && !isOffScreen)
        {
            isVisible = true;
        }
        else
        {
            isVisible = false;
        }
    }

    private void CheckMaxVisibleRange()
    {
        Vector3 enemyPosition = enemyTransform.position;
        Vector3 playerPosition = playerTransform.position;

        // Squared distances avoid a square root; the 25-unit limit becomes 625.
        float sqrDist = (enemyPosition - playerPosition).sqrMagnitude;
        float sqrMaxVisibleDist = maxVisibleDistance * maxVisibleDistance;

        if (sqrDist < sqrMaxVisibleDist)
        {
            isInRange = true;
        }
        else
        {
            isInRange = false;
        }
    }

    private void DeductHealth()
    {
        // At full damage this drains 17 health per second, so going from 100 to 0 takes about 5.9
        // seconds of continuous exposure.
        health -= damage * Time.deltaTime;

        // Below 30 health, the preDie cue is requested every frame.
        if (health <= 30) {
            slenderController.playSound("preDie");
        }

        // Clamped at zero. Setting dead makes Update skip its normal logic from the next frame on,
        // and death switches to the death camera.
        if (health <= 0) {
            health = 0;
            dead = true;
            slenderController.death();
        }
    }

    private void CheckDistance() {
        Vector3 enemyPosition = enemyTransform.position;
        Vector3 playerPosition = playerTransform.position;

        float sqrDist = (enemyPosition - playerPosition).sqrMagnitude;
        float sqrFolDist = followDistance * followDistance;

        // Here isInRange means within followDistance; MoveEnemy stops advancing once this is true.
        if (sqrDist < sqrFolDist) {
            isInRange = true;
        } else {
            isInRange = false;
        }
    }

    /// <summary>
    /// A 0.9 dot product between the player's forward and the direction to the enemy is a cone of
    /// about 26 degrees on each side.
    /// </summary>
    public static float offscreenDotRange = 0.9f;

    private void TeleportEnemy()
    {
        CheckIfOffScreen();
        if (isOffScreen)
        {
            CheckDistance();
            // The enemy lands teleportDistance to the player's left or right at random. After
            // three pages there is also a one-in-three chance it lands straight ahead instead.
            if (page_count > 0) {
                int side = -1;
                if (Random.Range(0,2) ==1)
                    side = 1;
                Vector3 direction = playerTransform.right;
                newPos = playerTransform.position +  direction * teleportDistance * side;
                if (Random.Range(0,3) == 2 && page_count > 2) {
                    direction = playerTransform.forward;
                    newPos = playerTransform.position +  direction * teleportDistance;
                }
                newPos.y = 0.0f;
                enemyTransform.position = newPos;
                int offsetSide = -1;
                if (Random.Range(0,2) == 1) {
                    offsetSide=1;
                }
                // The 15-unit shift is along the enemy's own right axis, so its direction depends
                // on the enemy's current rotation.
                enemyTransform.Translate(15 * offsetSide,0,0, Space.Self);

                 // Resetting bamPlayed lets the bam sound play again the next time the enemy comes
                 // into view.
                 bamPlayed = false;
            }

        }
    }

    private void MoveEnemy()
    {
        CheckDistance();

        // Walks only while outside followDistance and off screen; with followDistance at 25 after
        // the first page, it closes in to 25 units.
        if (!isInRange && isOffScreen ) {
            enemyTransform.LookAt(playerTransform);
            enemyTransform.Translate(0,0,speed * Time.deltaTime, Space.Self);

            Vector3 p = enemyTransform.position;
            // Height is pinned to 0 and pitch removed, so turning toward the player never lifts or
            // tilts the enemy.
            enemyTransform.position = new Vector3(p.x,0,p.z);

            Vector3 eulerRot = enemyTransform.rotation.eulerAngles;
            enemyTransform.rotation = Quaternion.Euler(new Vector3(0, eulerRot.y, eulerRot.z));
        }
        else
        {
            StopEnemy();
        }
    }

    private void RestoreHealth()
    {
        // Recovers at a fifth of the drain rate, 3.4 per second, capped at 100.
        health += damage * Time.deltaTime / 5;

        if (health >= 100)
        {
            health = 100;
        }
    }

    private void StopEnemy()
    {
        enemyTransform.LookAt(playerTransform);

        Vector3 eulerRot = enemyTransform.rotation.eulerAngles;
        enemyTransform.rotation = Quaternion.Euler(new Vector3(0, eulerRot.y, eulerRot.z));
    }

    /// <summary>
    /// Turns the overlay 90 degrees every 0.05 seconds by restarting itself while health is under
    /// 95. noiseActive keeps Update from starting a second chain.
    /// </summary>
    private IEnumerator makeNoise() {
        noiseActive = true;
        yield return new WaitForSeconds(0.05f);
        noiseTextureTransform.Rotate(new Vector3(0,0,90));
        if (health < 95) {
            StartCoroutine("makeNoise");
        } else {
            noiseActive=false;
            StopCoroutine("makeNoise");
        }
    }
    private int noise_number;


    private int frame_counter;
    private bool start;
    int page_count;
    float pageTime;
    float startTime;
    public GameObject boomSound;
    private AudioSource boomSource;
    private float finishTime;
    private int gui_page_count;

    private void Update()
    {
        if (dead)
        {
            // After death the overlay is held at 0.3 alpha and the rest of Update is skipped.
            noiseTexture.alpha = 0.3f;
            if (!noiseActive)
                StartCoroutine("makeNoise");
            return;
        }

        if (health > 0) {
            float healthFraction = health/100f;
            // Alpha is 1 minus 1.5 times the health fraction, clamped at 0. At 50 health it is
            // 0.25, and it only shows below about 66.7 health.
            float noiseAlpha = 1 - (healthFraction*1.5f);
            if (noiseAlpha<0)
                noiseAlpha = 0;
            noiseTexture.alpha = noiseAlpha;
        }
        if (health > 95) {
            noiseTexture.alpha = 0;
        } else if (!noiseActive) {
            StartCoroutine("makeNoise");
        }
        if (finishTime > 0) {
            if (Time.time - finishTime > 6){
            }
        }

        if (page_count > 5 && health > 97)
            health = 97;
        // The previous flag is saved before recomputing, so the step from off screen to on screen
        // can be caught once.
        bool wasOffScreen = isOffScreen;

        CheckIfOffScreen();
        if (wasOffScreen && !isOffScreen && !bamPlayed) {
            slenderController.playSound("bam");
            bamPlayed = true;
        }
        float distance = Vector3.Distance(playerTransform.position, enemyTransform.position);
        CheckIfVisible();

        // && binds tighter than ||, so health drains when the enemy is off screen within 15 units,
        // or whenever it is visible.
        if (isOffScreen && distance < 15 || isVisible) {
            slenderController.playSound("coming");
            DeductHealth();
        }
        else
        {
            RestoreHealth();
        }

        if (isVisible || dead)
        {
            StopEnemy();
        }

        if (isOffScreen)
        {
            // MoveEnemy itself falls back to StopEnemy when the enemy is inside followDistance.
            MoveEnemy();
        }
    }

    private void CheckIfOffScreen()
    {
        Vector3 camForward = playerTransform.forward.normalized;
        Vector3 camToEnemy = (enemyTransform.position - playerTransform.position).normalized;
        float dot = Vector3.Dot(camForward, camToEnemy);
        float distance = Vector3.Distance(playerTransform.position, enemyTransform.position);

        // Anything beyond 40 units counts as off screen even when it is straight ahead.
        if (dot < offscreenDotRange || distance > 40) {
            isOffScreen = true;
        } else {
            isOffScreen = false;
        }
    }

    public static float visibleDotRange = 0.9f;
}
