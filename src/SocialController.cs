using UnityEngine;

public class SocialController : MonoBehaviour {
    private string facebookAddress = "https://www.facebook.com/examplegamepage";
    private string facebookApp = "fb://profile/000000000000000";
    private string _userId;
    private bool _canUserUseFacebookComposer;
    private bool _hasPublishPermission;
    private bool _hasPublishActions;
    public bool canUseTweetSheet;
    public bool screenshotExists;
    public TwitterAndroid TA;


    public void facebookLink() {
        Application.OpenURL(facebookAddress);
    }

    public void twitterLink() {
        Application.OpenURL("https://twitter.com/ExampleGamePage");
    }

    void Start () {
        FacebookAndroid.Instance.StartState();
    }

    public static string screenshotFilename = "someScreenshot.png";
    private bool firstScreenshot = true;

    public void shareOnTwitter() {
        TA.setTwitterShare(true);
        int record = 0;
        #if UNITY_IPHONE
        record = PlayerPrefs.GetInt("RECORD",0);
        #else
        record = PointController.GetInstance().RECORD;
        #endif
        string lvl = "Country level";
        if (Application.loadedLevelName == "level2") {
            lvl = "Warehouse level";
        }
        if (Application.loadedLevelName == "level3") {
            lvl = "City level";
        }
        if (Application.loadedLevelName == "level4") {
            lvl = "Slenderman level";
        }
        TA.shareOnTwitter(record);
    }

    public void shareOnFacebook() {
        int record = 0;
        #if UNITY_IPHONE
        record = PlayerPrefs.GetInt("RECORD",0);
        #else
        record = PointController.GetInstance().RECORD;
        #endif

        string lvl = "Country level";
        if (Application.loadedLevelName == "level2") {
            lvl = "Warehouse level";
        }
        if (Application.loadedLevelName == "level3") {
            lvl = "City level";
        }

        FacebookAndroid.Instance.setFacebookShare(true);
        FacebookAndroid.Instance.shareOnFacebook(record);
    }

    public void captureScreenShot() {
    }
}
