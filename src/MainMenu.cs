/*
 * Runs the main menu scene. It records in PlayerPrefs whether this is the free or full build. On
 * start it decides from GAME_COUNTER whether to show the rate popup, an ad or an upgrade prompt,
 * and its buttons load other scenes. Start reads the RATE_US and FORCE_UPGRADES keys, whose values
 * OnRatePopUpClose and the upgrade branch rewrite. start fades the menu out and reaches loadLevel
 * through the finish callback of the title's tween.
 */
using UnityEngine;


public class MainMenu : MonoBehaviour
{

    /// <summary>
    /// Launch counts for the rate popup: first at 10 games, then, while the answer is LATER, at
    /// every multiple of 25.
    /// </summary>
    private const int RATEUS_FIRST_LAUNCH = 10;
    private const int RATEUS_NEXT_LAUNCH = 25;
    /// <summary>
    /// Launch counts for the upgrade prompts: the forced one from 3 games, the plain one at every
    /// multiple of 20.
    /// </summary>
    private const int TIME_TO_UPGRADE_FIRST = 3;
    private const int TIME_TO_UPGRADE_NEXT = 20;

    public UITexture background;
    public UILabel mainText;

    public TweenAlpha Twitter, Facebook, Score, Settings, BuyFull, Customization;

    /// <summary>
    /// Written to the FREE_VERSION preference; it also decides whether the buy button is shown and
    /// sets the first REMOVE_ADS value.
    /// </summary>
    public bool FREE_VERSION = true;

    public GameObject EveryplayButton;

    public UnityEngine.Object leaderboardsControllerIphone, leaderboardsControllerAndroid;

    public GameObject TimeToUpgradeForce, TimeToUpgrade, MainPanel;

    public CatAd catAd;

    void Awake()
    {
        if (FREE_VERSION)
            PlayerPrefs.SetString("FREE_VERSION", "TRUE");
        else
            PlayerPrefs.SetString("FREE_VERSION", "FALSE");

        // Set only once: -1 on Android or in the free build, and 1 for the full build on other
        // platforms. Later runs keep the stored value.
        if (!PlayerPrefs.HasKey("REMOVE_ADS"))
        {
            if (Application.platform == RuntimePlatform.Android || FREE_VERSION) //Android || GAME_VERSION = FREE
                PlayerPrefs.SetInt("REMOVE_ADS", -1);
            else
                PlayerPrefs.SetInt("REMOVE_ADS", 1); //iOS && GAME_VERSION = FULL
        }
    }

    void Start()
    {

        if (FREE_VERSION)
            PlayerPrefs.SetString("FREE_VERSION", "TRUE");
        else
            PlayerPrefs.SetString("FREE_VERSION", "FALSE");

        // GAME_COUNTER is only read here. When it is missing it is created as 0, which triggers
        // neither popup below.
        int gameCounter = 0;
        if (PlayerPrefs.HasKey("GAME_COUNTER"))
            gameCounter = PlayerPrefs.GetInt("GAME_COUNTER");
        else PlayerPrefs.SetInt("GAME_COUNTER", 0);

        string rate_us = "YES";
        if (PlayerPrefs.HasKey("RATE_US"))
            rate_us = PlayerPrefs.GetString("RATE_US");
        else
            PlayerPrefs.SetString("RATE_US", "YES");

        // For a known RATE_US value, each start shows either the rate popup or tries catAd; when
        // the popup is shown the cat ad is not tried.
        if (rate_us == "YES")
        {
            if (gameCounter >= RATEUS_FIRST_LAUNCH)
                showRateUsPopup();
            else
                tryToShowCatAd();
        }

        else if (rate_us == "NO")
        {
            tryToShowCatAd();
        }

        else if (rate_us == "LATER")
        {
            // With LATER, counts 25 and 50 reopen the popup, while 26 goes to the ad path; the
            // second test excludes 0.
            if (gameCounter % RATEUS_NEXT_LAUNCH == 0 && gameCounter > 0)
                showRateUsPopup();
            else
                tryToShowCatAd();
        }

        else
        {
            // Any other stored value shows neither the popup nor an ad.
            print("Error, bledny klucz [RATE_US]");
        }

        // FORCE_UPGRADES is not created in this method, so without the key no upgrade prompt
        // appears.
        if (PlayerPrefs.HasKey("FORCE_UPGRADES"))
        {

            // State 0 shows the forced prompt once the count reaches 3 and moves to 1. State 1
            // shows the plain prompt at each multiple of 20 and moves to 2. State 3 returns to 1
            // when the count is not a multiple of 20. State 2 stays as it is here.
            if (gameCounter >= TIME_TO_UPGRADE_FIRST && PlayerPrefs.GetInt("FORCE_UPGRADES") == 0)
            {
                PlayerPrefs.SetInt("FORCE_UPGRADES", 1);
                showTimeToUpgrade(true);
            }

            else if (gameCounter % TIME_TO_UPGRADE_NEXT == 0 && gameCounter > 0 && PlayerPrefs.GetInt("FORCE_UPGRADES") == 1)
            {
                PlayerPrefs.SetInt("FORCE_UPGRADES", 2);
                showTimeToUpgrade(false);
            }

            else if (gameCounter % TIME_TO_UPGRADE_NEXT != 0 && gameCounter > 0 && PlayerPrefs.GetInt("FORCE_UPGRADES") == 3)
            {
                PlayerPrefs.SetInt("FORCE_UPGRADES", 1);
            }

        }

        else
        {
            print("Error!, brak klucza [FORCE_UPGRADES]");
        }

        // An interstitial is requested on every start, on top of any request made by
        // tryToShowCatAd.
        AdMobController.Instance.showIntersitial();

        if (!FREE_VERSION)
            BuyFull.gameObject.SetActive(false);

		FacebookAndroid.Instance.initAndroidFacebook ();

        // timeScale carries over between scenes, so this restores normal speed whatever the
        // previous scene left.
        Time.timeScale = 1;
    }

    void Update()
    {
        // GetKey is true on every frame the key is held; on Android the back button reports as
        // Escape.
        if (Input.GetKey(KeyCode.Escape))
            Application.Quit();
    }

    private void tryToShowCatAd()
    {
        // Falls back to an interstitial when catAd does not show its ad.
        if (!catAd.tryToShowCatAd())
            AdMobController.Instance.showIntersitial();
    }

    public void showLeaderboards()
    {
    }

    public void showGCAuthenticationErrorPopup()
    {
        print("GC not authenticated");
    }

    void showRateUsPopup()
    {
        // The popup reports the player's answer through its complete event, which OnRatePopUpClose
        // handles.
        AndroidRateUsPopUp popUp = AndroidRateUsPopUp.Create("Rate Us", "Do You like playing Goat Rampage?",
                                                                            "https://play.google.com/store/apps/details?id=com.eltatra.goat.rampage.pro");

        popUp.addEventListener("complete", OnRatePopUpClose);
    }

    // Process event
    void OnRatePopUpClose(CEvent e)
    {
        (e.dispatcher as AndroidRateUsPopUp).removeEventListener("complete", OnRatePopUpClose);
        // RATED and DECLINED both stop the popup for good, and REMIND moves to LATER so the popup
        // returns at multiples of 25. Any other answer leaves RATE_US unchanged.
        string answer = e.data.ToString();


        if (answer == "RATED")
        {
            PlayerPrefs.SetString("RATE_US", "NO");
        }
        else if (answer == "REMIND")
        {
            PlayerPrefs.SetString("RATE_US", "LATER");
        }
        else if (answer == "DECLINED")
        {
            PlayerPrefs.SetString("RATE_US", "NO");
        }

    }


    /// <summary>
    /// Fades out the buy button (free build only) and the five other buttons over 0.5 s, hides
    /// EveryplayButton, tints the background to black and fades the title in.
    /// </summary>
    public void start()
    {
        if (FREE_VERSION)
        {
            BuyFull.ResetToBeginning();
            BuyFull.from = 1;
            BuyFull.to = 0;
            BuyFull.duration = 0.5f;
            BuyFull.Play();
        }

        Customization.ResetToBeginning();
        Customization.from = 1;
        Customization.to = 0;
        Customization.duration = 0.5f;
        Customization.Play();

        Settings.ResetToBeginning();
        Settings.from = 1;
        Settings.to = 0;
        Settings.duration = 0.5f;
        Settings.Play();

        Score.ResetToBeginning();
        Score.from = 1;
        Score.to = 0;
        Score.duration = 0.5f;
        Score.Play();

        Twitter.ResetToBeginning();
        Twitter.from = 1;
        Twitter.to = 0;
        Twitter.duration = 0.5f;
        Twitter.Play();

        Facebook.ResetToBeginning();
        Facebook.from = 1;
        Facebook.to = 0;
        Facebook.duration = 0.5f;
        Facebook.Play();

        NGUITools.SetActive(EveryplayButton, false);

        // The background tween is added at runtime, while the title reuses the TweenAlpha already
        // on mainText.
        var backgroundTween = background.gameObject.AddComponent<TweenColor>();
        backgroundTween.ResetToBeginning();
        backgroundTween.from = Color.white;
        backgroundTween.to = Color.black;
        backgroundTween.Play();

        var mainText_TweenAlpha = mainText.GetComponent<TweenAlpha>();
        // eventReceiver and callWhenFinished make the tween call loadLevel by name when the
        // fade-in ends, so renaming loadLevel breaks the scene change.
        mainText_TweenAlpha.eventReceiver = this.gameObject;
        mainText_TweenAlpha.callWhenFinished = "loadLevel";
        mainText_TweenAlpha.ResetToBeginning();
        mainText_TweenAlpha.from = 0;
        mainText_TweenAlpha.to = 1;
        mainText_TweenAlpha.Play();
    }

    public void on_game_center_player_authenticated()
    {
        print("mainmenu. authenticated");
    }

    public void showSettings()
    {
        Application.LoadLevel("Settings");
    }

    public void showCustomization()
    {
        Application.LoadLevel("GoatCustomizationStats");
    }

    public void loadLevel()
    {
        Application.LoadLevel("ChooseLevel");
    }

    public void buyFull()
    {

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/goat-rampage/id834285437");
        }

        else if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.eltatra.goat.rampage");
        }
        else
        {
            print("BuyFull");
        }

    }

    /// <summary>
    /// Hides the main panel and shows the forced prompt when true, otherwise the plain one.
    /// closeTimeToUpgrade hides only the plain one.
    /// </summary>
    private void showTimeToUpgrade(bool firsTimeToUpgrade)
    {
        NGUITools.SetActive(MainPanel, false);

        if (firsTimeToUpgrade)
        {
            NGUITools.SetActive(TimeToUpgradeForce, true);
        }
        else
        {
            NGUITools.SetActive(TimeToUpgrade, true);
        }
    }

    public void goToUpgrades()
    {
        showCustomization();
    }

    public void closeTimeToUpgrade()
    {
        NGUITools.SetActive(MainPanel, true);
        NGUITools.SetActive(TimeToUpgrade, false);
    }

}
