/*
 * Keeps score for a level, drives the on-screen feedback, and owns the mission timer, pause state
 * and end-of-round popup. Other objects reach the single scene instance through GetInstance() and
 * call addPoints, playSound, ride/exitRide and the text helpers. Start reads PlayerPrefs for the
 * score multiplier, extra mission time, per-level record key, sound, music and mode, and sets up
 * the floating score labels. Each frame, Update counts down the mission from startTime, and
 * stopTimer/startTimer shift that start so paused time is not counted. Records are written to
 * PlayerPrefs on round end, restart or return to the menu.
 */
using Facebook.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;

public class PointController : MonoBehaviour
{
    /// <summary>
    /// Vehicle the player is in; it picks the colour of score labels and is passed to the mission
    /// controller with each scored object.
    /// </summary>
    public enum pointsCollect
    {
        normal,
        car,
        helicopter,
        catapult,
        ALL
    };

    /// <summary>
    /// Surface hit, used by playSound to pick a clip array.
    /// </summary>
    public enum materialType
    {
        wood,
        metal,
        barrel,
        stone,
        human,
        woman,
        elephant
    };

    public UILabel mainText;

    /// <summary>
    /// Cached scene instance, filled lazily by GetInstance.
    /// </summary>
    private static PointController instance;
    private int points;
    /// <summary>
    /// Points gained since the last floating label was shown; animateLabels prints this running
    /// total and then resets it to zero.
    /// </summary>
    private int tempPoints = 0;
    public GameObject Label;
    public UILabel[] labels;
    /// <summary>
    /// One TweenPosition per entry in labels, same index, filled in Start.
    /// </summary>
    private TweenPosition[] tweens;

    private float ramPower;
    /// <summary>
    /// Index of the next label to use; it wraps back to 0 after the last one.
    /// </summary>
    private int currentLabel = 0;

    public UILabel TotalPoints;
    public bool gameOver = false;

    public AudioClip[] woodSounds;
    public AudioClip[] metalSounds;
    public AudioClip[] barrelSounds;
    public AudioClip[] stoneSounds;
    public AudioClip[] humanSounds;
    public AudioClip[] elephantSounds;
    public AudioClip vehicleNotification;

    private Vector3 showPosition = new Vector3(0, -250, 0);
    private Vector3 hidePositionDown = Vector3.zero;
    /// <summary>
    /// Labels start at y -500 and slide to y 0 (hidePositionDown), where they are then pushed out
    /// of view.
    /// </summary>
    private Vector3 hidePositionUp = new Vector3(0, -500, 0);

    public int RECORD = 0;
    public EasyJoystick JoyStick;
    public EasyButton Jump;
    private string type = "test";
    private float garbageFreq = 30f;
    private bool tresspassed = false;
    public bool BalloonPeople = false;

    public GameObject FreeFenceNColliders;

    private bool freeMode = false;

    public EasyButton revive;

    private bool firstRide = true;

    public UILabel Timer;
    public UISprite TimerBackground;

    public UILabel CurrentGold;
    public UILabel CurrentGems;

    private float lastClick = 0;

    public TweenAlpha RecordPopup;

    public Collider ClosePopup;
    public Collider ShareFacebook;
    public Collider ShareTwitter;
    public UILabel RecorPopupTitle;
    public UILabel RecordPopupValue;
    public SocialController socialController;

    public bool SoundOn = true;
    private bool MusicOn;

    public bool freeVersion = false;

    private pointsCollect collectType = pointsCollect.normal;

    public MissionController MC;
    public VehicleController VC;

    public bool MissionMode = false;

    public float MISSION_TIME = 120;
    private float startTime;

    private bool TimerStarted = false;

    /// <summary>
    /// Sentinel meaning the level has no record slot; while it holds this value no record is read
    /// or written.
    /// </summary>
    private string recordKey = "RECORD_ERROR";

    public bool gamePaused = false;
    public bool MissionOver = false;

    private float pauseTime;

    public EasyButton PauseButton;
    public EasyButton MissionButton;

    public UIPanel PausePanel;

    public Collider RestartButton;
    public Collider MainMenuButton;
    public Collider ClosePausePopupButton;

    Color gemColor;

    /// <summary>
    /// Score multiplier read from PlayerPrefs and clamped to 1..3 in Start.
    /// </summary>
    private int pointsMulti;

    public EveryplayReplayer replayer;
    public Transform Share;

    private static Dictionary<string, int> hv;

    /// <summary>
    /// Returns the cached instance, or searches the scene for one if the cache is empty or the
    /// object has been destroyed (Unity treats a destroyed object as false). If none exists it logs
    /// an error and returns null.
    /// </summary>
    public static PointController GetInstance()
    {
        if (!instance)
        {
            // Search for existing instance.
            instance = (PointController)FindObjectOfType(typeof(PointController));

            if (!instance)
            {
                Debug.LogError("There needs to be one active MyClass script on a GameObject in your scene.");
            }
        }

        // Return instance.
        return instance;
    }

    // Use this for initialization
    void Start()
    {
        PlayerPrefs.DeleteKey("RECORD");
        gemColor = new Color(0, 0, 0);
        PlayerPrefs.SetString("SHOW_ADMOB", "TRUE");

        Screen.showCursor = false;

        freeMode = false;

        // Clamp the stored multiplier to 1..3, so a stored 5 becomes 3 and 0 becomes 1; a missing
        // key is created with the value 1.
        if (PlayerPrefs.HasKey("POINTS_MULTI"))
        {
            pointsMulti = PlayerPrefs.GetInt("POINTS_MULTI");
            if(pointsMulti<1){
                pointsMulti = 1;
            }else if(pointsMulti>3){
                pointsMulti = 3;
            }
        }
        else
        {
            PlayerPrefs.SetInt("POINTS_MULTI", 1);
            pointsMulti = 1;
        }

        // Each purchased unit of extra time adds 5 seconds, so ADDITIONAL_TIME 2 turns the default
        // 120 into 130. Negative stored values count as 0.
        if (PlayerPrefs.HasKey("ADDITIONAL_TIME"))
        {
            int additional_time = PlayerPrefs.GetInt("ADDITIONAL_TIME");
            if(additional_time<0){
                additional_time = 0;
            }
            MISSION_TIME += 5 * additional_time;
        }
        else
        {
            PlayerPrefs.SetInt("ADDITIONAL_TIME", 0);
        }

        BalloonPeople = false;

        ramPower = 1.0f;
        SoundOn = true;

        // Every label must carry a TweenPosition. All of them start parked at hidePositionUp so
        // none is visible before the first score.
        tweens = new TweenPosition[labels.Length];
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i] = labels[i].gameObject.GetComponent<TweenPosition>();
        }

        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].from = hidePositionUp;
            tweens[i].to = hidePositionUp;
        }

        gameOver = false;

        mainText.text = string.Empty;

        // Map the loaded scene to its record key. Any other scene keeps "RECORD_ERROR", which
        // turns off record saving.
        if (Application.loadedLevelName == "level2")
        {
            recordKey = "RECORD_LEVEL_2";
        }
        else if (Application.loadedLevelName == "level3")
        {
            recordKey = "RECORD_LEVEL_3";
        }
        else if (Application.loadedLevelName == "level4")
        {
            recordKey = "RECORD_LEVEL_4";
        }
        else if (Application.loadedLevelName == "GoatMap" || Application.loadedLevelName == "GoatMapFree")
        {
            recordKey = "RECORD_LEVEL_1";
        }
        
        if(recordKey!="RECORD_ERROR"){
            if (PlayerPrefs.HasKey(recordKey))
            {
                RECORD = PlayerPrefs.GetInt(recordKey);
            }
            else
            {
                PlayerPrefs.SetInt(recordKey, 0);
                RECORD = 0;
            }
        }

        tresspassed = false;

        // "TRUE" marks the free build. Any other stored value removes the free-version fence and
        // colliders. A missing key leaves freeVersion and the fence as set in the inspector.
        if (PlayerPrefs.HasKey("FREE_VERSION"))
        {
            if (PlayerPrefs.GetString("FREE_VERSION") == "TRUE")
            {
                freeVersion = true;
            }
            else
            {
                Destroy(FreeFenceNColliders);
                freeVersion = false;
            }
        }
        else
        {

        }
        revive.enabled = false;

        Time.timeScale = 1f;

        firstRide = true;

        lastClick = Time.time;

        mainText.text = Localization.Get("loading ");
        StartCoroutine(hideMainText(5f));

        ClosePopup.enabled = false;
        ShareTwitter.enabled = false;
        ShareFacebook.enabled = false;

        GameObject gObj = GameObject.Find("SocialSender");

        if (gObj != null)
        {
            socialController = gObj.GetComponent<SocialController>();
        }

        if (PlayerPrefs.HasKey("SOUND"))
        {
            if (PlayerPrefs.GetString("SOUND") == "TRUE")
            {
                SoundOn = true;
            }
            else
            {
                SoundOn = false;
            }
        }
        else
        {

        }
        if (PlayerPrefs.HasKey("MUSIC"))
        {
            if (PlayerPrefs.GetString("MUSIC") == "TRUE")
            {
                MusicOn = true;
            }
            else
            {
                MusicOn = false;
            }
        }
        else
        {

        }

        // The whole listener is paused only when both music and sound are off. Music alone is
        // handled below by stopping this object's audio source.
        AudioListener.pause = !MusicOn && !SoundOn;

        if (PlayerPrefs.HasKey("MODE"))
        {
            if (PlayerPrefs.GetString("MODE") == "FREE")
            {
                MissionMode = false;
            }
            else if (PlayerPrefs.GetString("MODE") == "MISSION")
            {
                MissionMode = true;
            }
            else
            {

            }
        }
        else
        {

        }

        if (!MusicOn)
        {
            audio.Stop();
        }
        else
        {
            audio.mute = false;
        }

        collectType = pointsCollect.normal;

        if (!SoundOn)
        {
            NGUITools.soundVolume = 0.0f;
        }
        else
        {
            NGUITools.soundVolume = 1f;
        }

        // In free play the countdown UI is hidden and a recording starts at once. In mission mode
        // the timer only runs after startMission is called.
        startTime = Time.time;
        if (!MissionMode)
        {
            Timer.enabled = false;
            TimerBackground.enabled = false;

            EveryplayController.Instance.tryToStartRecordingWithRandomThumbnail(30f, 90f, 600f);
        }
        else
        {
            MC.gameObject.SetActive(true);
        }

        if (PlayerPrefs.HasKey("MONEY"))
        {
            CurrentGold.text = PlayerPrefs.GetInt("MONEY").ToString();
        }
        else
        {
            CurrentGold.text = "0";
        }

        if (PlayerPrefs.HasKey("GEMS"))
        {
            CurrentGems.text = PlayerPrefs.GetInt("GEMS").ToString();
        }
        else
        {
            CurrentGems.text = "0";
        }

        ClosePausePopupButton.GetComponentInChildren<UISprite>().spriteName = "close";

        // The pause button stays inactive for the first 5 seconds after load.
        StartCoroutine(turnPauseButtonActive());
    }

    private void showAd()
    {
        AdMobController.Instance.showIntersitial();
    }

    IEnumerator turnPauseButtonActive()
    {
        yield return new WaitForSeconds(5f);
        PauseButton.isActivated = true;
    }

    /// <summary>
    /// Shows the balloon message and fades it only the first time. Later calls do nothing.
    /// </summary>
    public void balloonPeople()
    {
        if (!BalloonPeople)
        {
            BalloonPeople = true;
            mainText.text = Localization.Get("balloon_people");
            TweenAlpha tweenAlpha = mainText.gameObject.AddComponent<TweenAlpha>();
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0f;
            tweenAlpha.duration = 2f;
            tweenAlpha.Play(true);
        }
    }

    /// <summary>
    /// The overloads reset alpha to 1 because an earlier TweenAlpha may have faded the label. Each
    /// one starts its own clear coroutine, so an older pending clear can wipe a newer message
    /// before its own delay ends.
    /// </summary>
    public void showText(string text)
    {
        mainText.alpha = 1f;
        mainText.text = text;
        StartCoroutine(hideMainText(2f));
    }

    public void showText(string text, int time)
    {
        mainText.alpha = 1f;
        mainText.text = text;
        StartCoroutine(hideMainText(time));
    }
    
    public void showText(string text, int time, Color color)
    {
        mainText.color = color;
        mainText.alpha = 1f;
        mainText.text = text;
        StartCoroutine(hideMainText(time));
    }

    public bool isBalloonPeople()
    {
        return BalloonPeople;
    }

    /// <summary>
    /// Adds the raw value without pointsMulti and always animates a label tagged "normal".
    /// </summary>
    public void addPoints(int points)
    {
        this.points += points;
        tempPoints += points;

        animateLabels("normal", points);

        TotalPoints.text = this.points.ToString();
    }

    /// <summary>
    /// Totals always grow by points*pointsMulti, e.g. 3 points at multiplier 2 adds 6. In mission
    /// mode the label only animates if MC.addObject accepts the object. Otherwise the amount stays
    /// in tempPoints and appears in the next label that does animate.
    /// </summary>
    public void addPoints(string type, int points)
    {
        this.points += points*pointsMulti;
        tempPoints += points * pointsMulti;

        if (MC != null && MissionMode)
        {
            if (MC.addObject(type, points*pointsMulti, collectType))
            {
                animateLabels(type, points*pointsMulti);
            }
        }
        else
        {
            animateLabels(type, points*pointsMulti);
        }
        
        TotalPoints.text = this.points.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape acts like the menu button, including its 3-second guard.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            mainMenu();
        }

        if (!MissionOver && MissionMode)
        {
            if (TimerStarted)
            {
                // Remaining time is MISSION_TIME + startTime - Time.time, cast to int before
                // dividing. With 130 total, start 10 and now 45, that is 95 seconds, shown as
                // "01:35". At zero or below, MissionOver is set and MC.timeOver fires once.
                int minutes = (int)(MISSION_TIME + startTime - Time.time) / 60;
                int seconds = (int)(MISSION_TIME + startTime - Time.time) % 60;
                Timer.text = string.Format("{0:00}:{1:00}", minutes, seconds);

                if ((int)(MISSION_TIME + startTime - Time.time) <= 0)
                {
                    MissionOver = true;
                    MC.timeOver();
                }
            }
        }

        // gameOver is a one-frame flag: resolveMode clears it and enables the revive button.
        if (gameOver)
        {
            resolveMode();
        }
    }

    public string getLevelName(){
        string level = Application.loadedLevelName;

        // Any scene not listed, including both GoatMap scenes, reports "Country".
        string levelName = "Country";

        switch(level){
            case "level2":
                levelName = "Warehouse";
                break;
            case "level3":
                levelName = "City";
                break;
            case "level4":
                levelName = "Slenderman";
                break;
        }

        return levelName;
    }

    /// <summary>
    /// Ends the round: stops recording and tags it with level, score and mode. It then shows the
    /// score popup and saves a new record only if the score beats RECORD and the level has a record
    /// key.
    /// </summary>
    public void showRecord()
    {

        MissionOver = true;

        //stop video recording
        EveryplayController.Instance.stopRecording();

        if(replayer!= null){
            if (!replayer.showReplayerInPosition(1, true))
            {
                // If the replayer cannot be shown, the share button is moved to take its place.
                Share.transform.localPosition = new Vector3(-190f, 0f, 0f);
            }
        }

        Everyplay.SetMetadata("level", getLevelName());
        Everyplay.SetMetadata("score", points);
        Everyplay.SetMetadata("mode", "mission mode");

        mainText.text = string.Empty;


        RecordPopupValue.text = points.ToString();
        showRecordPopup();

        if (points > RECORD && recordKey != "RECORD_ERROR")
        {
            RecorPopupTitle.text = "New Record!";
            updateRecord(points);
        }
        else
        {
            RecorPopupTitle.text = "Your Score";
        }
    }
    public void updateResources()
    {
        CurrentGems.text = PlayerPrefs.GetInt("GEMS").ToString();
        CurrentGold.text = PlayerPrefs.GetInt("MONEY").ToString();
    }
    /// <summary>
    /// Moving startTime forward by time seconds adds that much to the countdown; e.g. at 0 seconds
    /// left, time 30 gives 30 seconds. Clearing MissionOver lets Update resume counting.
    /// </summary>
    public void addAdditionalTime(int time, int gems)
    {
        startTime += time;
        MissionOver = false;

        CurrentGems.text = gems.ToString();
    }

    private void resolveMode()
    {
        gameOver = false;
        revive.enabled = true;
    }

    public void updateRecord(int pts)
    {
        if (recordKey != "RECORD_ERROR")
        {
            PlayerPrefs.SetInt(recordKey, pts);
            RECORD = pts;
        }
    }

    /// <summary>
    /// Turning revive off also leaves any vehicle, restoring on-foot controls and normal point
    /// colouring.
    /// </summary>
    public void setRivive(bool enabled)
    {
        revive.enabled = enabled;
        if (!enabled)
        {
            exitRide();
        }
    }

    public void catapultShot()
    {
        revive.enabled = true;
        JoyStick.enabled = false;
        Jump.enabled = false;
    }

    /// <summary>
    /// Waits, then resets the colour to white and clears the text.
    /// </summary>
    IEnumerator hideMainText(float time)
    {
        yield return new WaitForSeconds(time);
        mainText.color = Color.white;
        mainText.text = string.Empty;
    }

    /// <summary>
    /// The label text shows the accumulated tempPoints, not the points argument. Nothing is shown
    /// while tempPoints is zero or negative.
    /// </summary>
    private void animateLabels(string type, int points)
    {

        if (tempPoints > 0)
        {
            // First push the previous label (the last one when currentLabel is 0) down out of view
            // over 0.3 seconds.
            if (currentLabel == 0)
            {
                tweens[tweens.Length - 1].from = tweens[tweens.Length - 1].transform.localPosition;
                tweens[tweens.Length - 1].to = hidePositionDown;
                tweens[tweens.Length - 1].duration = 0.3f;
                tweens[tweens.Length - 1].Play(true);
            }
            else
            {
                tweens[currentLabel - 1].from = tweens[currentLabel - 1].transform.localPosition;
                tweens[currentLabel - 1].to = hidePositionDown;
                tweens[currentLabel - 1].duration = 0.3f;
                tweens[currentLabel - 1].Play(true);
            }

            tweens[currentLabel].ResetToBeginning();

            labels[currentLabel].text = type + " +" + tempPoints;

            // Colour by current vehicle. pointsCollect.ALL has no case, so the label keeps
            // whatever colour it last had.
            switch(collectType){
                case pointsCollect.normal:
                    labels[currentLabel].color = Color.white;
                break;

                case pointsCollect.car:
                    labels[currentLabel].color = new Color(40f/255f, 100f/255f, 189f/255f);
                break;

                case pointsCollect.helicopter:
                    labels[currentLabel].color = new Color(44f/255f, 186f/255f, 51f/255f);
                break;

                case pointsCollect.catapult:
                    labels[currentLabel].color = new Color(197f/255f, 143f/255f, 33f/255f);
                break;
            }

            tempPoints = 0;

            // The new label slides from y -500 to y 0 over 2 seconds and stays there until the
            // next score pushes it away.
            tweens[currentLabel].from = hidePositionUp;
            tweens[currentLabel].to = hidePositionDown;
            tweens[currentLabel].duration = 2f;
            tweens[currentLabel].Play(true);

            currentLabel++;

            if (currentLabel >= tweens.Length)
            {
                currentLabel = 0;
            }
        }
    }

    /// <summary>
    /// Picks a random clip from the material's array at volume 0.75–1 and pitch 0.95–1.05.
    /// Random.Range with ints excludes the upper bound, so the index is valid for a non-empty
    /// array; an empty array would throw. Woman reuses the human clips at pitch 1.2–1.3.
    /// </summary>
    public void playSound(materialType sound)
    {
        if (SoundOn)
        {
            switch (sound)
            {
                case materialType.wood:
                    NGUITools.PlaySound(woodSounds[UnityEngine.Random.Range(0, woodSounds.Length)], UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(0.95f, 1.05f));
                    break;

                case materialType.metal:
                    NGUITools.PlaySound(metalSounds[UnityEngine.Random.Range(0, metalSounds.Length)], UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(0.95f, 1.05f));
                    break;

                case materialType.barrel:
                    NGUITools.PlaySound(barrelSounds[UnityEngine.Random.Range(0, barrelSounds.Length)], UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(0.95f, 1.05f));
                    break;

                case materialType.stone:
                    NGUITools.PlaySound(stoneSounds[UnityEngine.Random.Range(0, stoneSounds.Length)], UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(0.95f, 1.05f));
                    break;

                case materialType.human:
                    NGUITools.PlaySound(humanSounds[UnityEngine.Random.Range(0, humanSounds.Length)], UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(0.95f, 1.05f));
                    break;

                case materialType.woman:
                    NGUITools.PlaySound(humanSounds[UnityEngine.Random.Range(0, humanSounds.Length)], UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(1.2f, 1.3f));
                    break;

                case materialType.elephant:
                    NGUITools.PlaySound(elephantSounds[UnityEngine.Random.Range(0, elephantSounds.Length)], UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(0.95f, 1.05f));
                    break;
            }
        }
    }

    public void GameOver()
    {
        gameOver = true;
    }

    /// <summary>
    /// Ignored within 3 seconds of the last restart or menu click, or of scene load, since Start
    /// sets lastClick. Before loading, a beaten record is saved. LAST_LEVEL values 0 to 3 pick a
    /// scene; any other value loads nothing, though lastClick is still updated.
    /// </summary>
    public void reset()
    {
        if ((Time.time - lastClick) > 3)
        {
            lastClick = Time.time;
            if (points > RECORD && recordKey != "RECORD_ERROR")
            {
                PlayerPrefs.SetInt(recordKey, points);
            }
            if (freeVersion)
            {
                Application.LoadLevel("GoatMapFree");
            }
            else
            {
                switch (PlayerPrefs.GetInt("LAST_LEVEL"))
                {
                    case 0: Application.LoadLevel("GoatMap"); break;
                    case 1: Application.LoadLevel("level2"); break;
                    case 2: Application.LoadLevel("level3"); break;
                    case 3: Application.LoadLevel("level4"); break;
                }
            }
        }
    }

    /// <summary>
    /// Same 3-second guard and record save as reset; it also stops the recording before loading the
    /// menu scene.
    /// </summary>
    public void mainMenu()
    {
        if ((Time.time - lastClick) > 3)
        {
            lastClick = Time.time;
            if (points > RECORD && recordKey != "RECORD_ERROR")
            {
                PlayerPrefs.SetInt(recordKey, points);
            }

            EveryplayController.Instance.stopRecording();
            Application.LoadLevel("menu");   
        }
    }


    /// <summary>
    /// Disables on-foot controls and sets the vehicle type used for label colours and mission
    /// scoring. The ride message appears only on the first ride of the scene.
    /// </summary>
    public void ride(PointController.pointsCollect type)
    {
        JoyStick.enabled = false;
        Jump.enabled = false;

        collectType = type;

        if (firstRide)
        {
            firstRide = false;
            mainText.text = Localization.Get("lets_ride");
            StartCoroutine(hideMainText(3f));
        }
    }

    public void exitRide()
    {
        collectType = PointController.pointsCollect.normal;
        JoyStick.enabled = true;
        Jump.enabled = true;
    }

    public void fuckedUp()
    {
        mainText.text = Localization.Get("wall_curse");
        // Adds a new TweenAlpha on every call rather than reusing one.
        TweenAlpha tweenAlpha = mainText.gameObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 1f;
        tweenAlpha.to = 0f;
        tweenAlpha.duration = 2f;
        tweenAlpha.Play(true);
    }

    /// <summary>
    /// Shown once per scene. An existing TweenAlpha is reused and restarted, or one is added if
    /// none exists.
    /// </summary>
    public void noPass()
    {
        if (!tresspassed)
        {
            tresspassed = true;
            mainText.text = Localization.Get("no_trespassing");
            TweenAlpha tweenAlpha = mainText.gameObject.GetComponent<TweenAlpha>();
            if (tweenAlpha == null)
                tweenAlpha = mainText.gameObject.AddComponent<TweenAlpha>();
            tweenAlpha.ResetToBeginning();
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0f;
            tweenAlpha.duration = 2f;
            tweenAlpha.Play(true);
        }
    }

    public bool FreeMode
    {
        get { return freeMode; }
    }

    /// <summary>
    /// Hides all controls, enables the popup colliders and fades the popup in. After 1.2 seconds
    /// stopTimer freezes the game behind it.
    /// </summary>
    private void showRecordPopup()
    {
        hideJoystick(true);
        VC.EnterVehicle.enabled = false;
        MC.hideButton(true);
        ShareTwitter.enabled = true;
        ShareFacebook.enabled = true;
        ClosePopup.enabled = true;
        RecordPopup.ResetToBeginning();
        RecordPopup.from = 0f;
        RecordPopup.to = 1f;
        RecordPopup.Play();
        Invoke("stopTimer", 1.2f);
    }

    public void shareFacebook()
    {
        if (socialController != null)
        {
            socialController.shareOnFacebook();
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/examplestudiopage");
        }
    }

    public void shareTwitter()
    {
        if (socialController != null)
        {
            socialController.shareOnTwitter();
        }
        else
        {
            Application.OpenURL("https://twitter.com/ExampleStudioPage");
        }
    }

    /// <summary>
    /// Hides the popup and replayer and hands control back to MC.missionOver.
    /// </summary>
    public void disablePopup()
    {
        NGUITools.SetActive(RecordPopup.gameObject, false);
        PauseButton.isActivated = true;
        if(replayer != null){
            replayer.hideReplayer();
        }
        MC.missionOver();
    }

    /// <summary>
    /// Disables the popup colliders and sets its alpha to 0 before running disablePopup.
    /// </summary>
    public void closePopup(){
        ShareTwitter.enabled = false;
        ShareFacebook.enabled = false;
        ClosePopup.enabled = false;

        RecordPopup.alpha = 0f;

        disablePopup();
    }

    public void hideJoystick(bool hide)
    {
        JoyStick.enabled = !hide;
        Jump.enabled = !hide;
    }

    /// <summary>
    /// Returns VC's result, or false when there is no vehicle controller.
    /// </summary>
    public bool hideVehicleJoystick(bool hide)
    {
        if (VC != null)
        {
            return VC.enableJoystick(!hide);
        }
        return false;
    }

    public void switchToNormalCamera()
    {
        if (VC != null)
        {
            VC.switchToNormalCamera();
        }
    }

    public void SetCurrentGold(int gold, int totalGold)
    {
        if (gold > 0)
        {
            showText("+" + gold + " gold", 2, Color.yellow);
        }
        CurrentGold.text = totalGold.ToString();
    }
    /// <summary>
    /// Exactly 1 gives the singular yellow message, more than 1 the plural one in gemColor, and 0
    /// or less only updates the total.
    /// </summary>
    public void SetCurrentGems(int gems, int totalGems)
    {
        if (gems == 1)
        {
            showText("+" + gems + " gem", 2, Color.yellow);
        }
        else if (gems > 1)
        {
            showText("+" + gems + " gems", 2, gemColor);
        }
        CurrentGems.text = totalGems.ToString();
    }

    /// <summary>
    /// Starts the countdown from now; the label shows "02:00" until the first Update overwrites it
    /// with the real remaining time.
    /// </summary>
    public void startMission()
    {
        Timer.text = "02:00";
        startTime = Time.time;
        TimerStarted = true;

        EveryplayController.Instance.tryToStartRecordingWithRandomThumbnail(25f, 75f, 120f);
    }

    /// <summary>
    /// Records when the pause began and slows time to almost nothing instead of 0.
    /// </summary>
    public void stopTimer()
    {
        TimerStarted = false;
        pauseTime = Time.time;
        Time.timeScale = 0.0000001f;
        PauseButton.isActivated = false;
    }

    /// <summary>
    /// Shifts startTime by the pause length, so remaining time is what it was at stopTimer.
    /// startTimer should only follow a stopTimer, or pauseTime is stale.
    /// </summary>
    public void startTimer()
    {
        TimerStarted = true;
        startTime += (Time.time - pauseTime);
        Time.timeScale = 1f;
        PauseButton.isActivated = true;
    }


    /// <summary>
    /// Shows the pause panel, disables movement, freezes time through stopTimer and pauses
    /// recording. The recording metadata is updated with the current level, score and mode.
    /// </summary>
    public void pause()
    {
        PausePanel.alpha = 1f;
        RestartButton.enabled = true;
        MainMenuButton.enabled = true;
        ClosePausePopupButton.enabled = true;
        if (MissionMode)
        {
            MissionButton.isActivated = false;
        }
        gamePaused = true;
        JoyStick.enabled = false;
        Jump.enabled = false;
        stopTimer();
        
        EveryplayController.Instance.pauseRecording();

        if(replayer != null){
            replayer.showMainReplayer();
        }

        Everyplay.SetMetadata("level", getLevelName());
        Everyplay.SetMetadata("score", points);

        if (MissionMode)
        {
            Everyplay.SetMetadata("mode", "mission mode");
        }
        else
        {
            Everyplay.SetMetadata("mode", "free play");
        }
    }

    public void closePausePopup()
    {
        PausePanel.alpha = 0f;
        RestartButton.enabled = false;
        MainMenuButton.enabled = false;
        ClosePausePopupButton.enabled = false;

        gamePaused = false;
        // When the mission is already over, the timer is not restarted and the time scale stays at
        // the paused value; only the pause button comes back.
        if (MissionMode)
        {
            if (!MissionOver)
            {
                MissionButton.isActivated = true;
                JoyStick.enabled = true;
                Jump.enabled = true;
                startTimer();
            }
            else
            {
                PauseButton.isActivated = true;
            }
        }
        else
        {
            MissionButton.isActivated = true;
            JoyStick.enabled = true;
            Jump.enabled = true;
            startTimer();
        }

        EveryplayController.Instance.resumeRecording();
        
        if(replayer != null){
            replayer.hideReplayer();
        }
    }


}
