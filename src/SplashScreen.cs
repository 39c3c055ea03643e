/*
 * Startup scene that seeds default PlayerPrefs, picks a quality tier for the device, applies it
 * and then loads the menu scene. Most defaults are written only when their key is missing.
 * FIRST_VERSION and SHOW_ADMOB are rewritten on every launch. detectDevice must run before
 * applySettings, which acts only on the "NEW_" quality strings that detectDevice writes.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
    private bool oldQualityLow;
    void Start () {
        if (!PlayerPrefs.HasKey("GOLD_MULTI")) {
            PlayerPrefs.SetInt("GOLD_MULTI", 1);
        }
        if (!PlayerPrefs.HasKey("POINTS_MULTI")) {
            PlayerPrefs.SetInt("POINTS_MULTI", 1);
        }
        if (!PlayerPrefs.HasKey("UNLOCK_ALL_LEVELS")) {
            PlayerPrefs.SetInt("UNLOCK_ALL_LEVELS", -1);
        }
        if (!PlayerPrefs.HasKey("DISCO_GOAT")) {
            PlayerPrefs.SetInt("DISCO_GOAT", -1);
        }
        if (!PlayerPrefs.HasKey("INFINITE_GRAVITY_GUN")) {
            PlayerPrefs.SetInt("INFINITE_GRAVITY_GUN", -1);
        }
        if (!PlayerPrefs.HasKey("FLAPPY_GOAT")) {
            PlayerPrefs.SetInt("FLAPPY_GOAT", -1);
        }
        if (!PlayerPrefs.HasKey("GIANT_GOAT")) {
            PlayerPrefs.SetInt("GIANT_GOAT", -1);
        }
        if (!PlayerPrefs.HasKey("MINI_GOAT")) {
            PlayerPrefs.SetInt("MINI_GOAT", -1);
        }
        if (!PlayerPrefs.HasKey("INVISIBLE_GOAT")) {
            PlayerPrefs.SetInt("INVISIBLE_GOAT", -1);
        }
        if (!PlayerPrefs.HasKey("CURSED_GOAT")) {
            PlayerPrefs.SetInt("CURSED_GOAT", -1);
        }
        if (!PlayerPrefs.HasKey("ADDITIONAL_TIME")) {
            PlayerPrefs.SetInt("ADDITIONAL_TIME", 0);
        }
        if (!PlayerPrefs.HasKey("SOUND")) {
            PlayerPrefs.SetString("SOUND", "TRUE");
        }
        if (!PlayerPrefs.HasKey("MUSIC")) {
            PlayerPrefs.SetString("MUSIC", "TRUE");
        }
        // FIRST_VERSION is 2400 only on the launch that creates MONEY; every later launch sets it
        // to 1000, so the branch below treats only that launch as a new install.
        if (!PlayerPrefs.HasKey("MONEY")) {
            PlayerPrefs.SetInt("MONEY", 901290120);
            PlayerPrefs.SetInt("FIRST_VERSION", 2400);
        } else {
            PlayerPrefs.SetInt("FIRST_VERSION", 1000);
        }
        // The two branches differ only in the starting CAT_AD_LAUNCHED value: 1 when FIRST_VERSION
        // is below 2400, 0 otherwise.
        if (PlayerPrefs.GetInt("FIRST_VERSION",0) < 2400) {
            if (!PlayerPrefs.HasKey("PAID_USER")) {
                PlayerPrefs.SetInt("PAID_USER",0);
            }

            if (!PlayerPrefs.HasKey(CatAd.CAT_AD_ENABLED)) {
                PlayerPrefs.SetInt(CatAd.CAT_AD_ENABLED, 1);
            }
            if (!PlayerPrefs.HasKey(CatAd.CAT_AD_LAUNCHED)) {
                PlayerPrefs.SetInt(CatAd.CAT_AD_LAUNCHED, 1);
            }
            if (!PlayerPrefs.HasKey(CatAd.CAT_AD_COUNT)) {
                PlayerPrefs.SetInt(CatAd.CAT_AD_COUNT, 0);
            }
        } else {

            if (!PlayerPrefs.HasKey(CatAd.CAT_AD_ENABLED)) {
                PlayerPrefs.SetInt(CatAd.CAT_AD_ENABLED, 1);
            }
            if (!PlayerPrefs.HasKey(CatAd.CAT_AD_COUNT)) {
                PlayerPrefs.SetInt(CatAd.CAT_AD_COUNT, 0);
            }
            if (!PlayerPrefs.HasKey(CatAd.CAT_AD_LAUNCHED)) {
                PlayerPrefs.SetInt(CatAd.CAT_AD_LAUNCHED, 0);
            }
            if (!PlayerPrefs.HasKey("PAID_USER")) {
                PlayerPrefs.SetInt("PAID_USER",0);
            }
        }

        if (!PlayerPrefs.HasKey("GEMS")) {
            PlayerPrefs.SetInt("GEMS", 901290120);
        }
        // All three channels are reset to white if any one is missing, so a partial color never
        // survives.
        if (!PlayerPrefs.HasKey("GOAT_COLOR_R") || !PlayerPrefs.HasKey("GOAT_COLOR_G") || !PlayerPrefs.HasKey("GOAT_COLOR_B")) {
            PlayerPrefs.SetFloat("GOAT_COLOR_R", Color.white.r);
            PlayerPrefs.SetFloat("GOAT_COLOR_G", Color.white.g);
            PlayerPrefs.SetFloat("GOAT_COLOR_B", Color.white.b);
        }
        if (!PlayerPrefs.HasKey("CURRENT_HAT")) {
            PlayerPrefs.SetInt("CURRENT_HAT", -1);
        }
        if (!PlayerPrefs.HasKey("CURRENT_HAT_NAME")) {
            PlayerPrefs.SetString("CURRENT_HAT_NAME", "none");
        }
        // Written unconditionally, so this key reads "FALSE" after every launch.
        PlayerPrefs.SetString("SHOW_ADMOB", "FALSE");
        if (!PlayerPrefs.HasKey("FORCE_UPGRADES")) {
            PlayerPrefs.SetInt("FORCE_UPGRADES", 0);
        }
        oldQualityLow = false;
        // Only a missing QUALITY, "HIGH" or "LOW" triggers detection. A stored "NEW_" value is
        // kept, so the tier chosen on an earlier launch persists.
        if (!PlayerPrefs.HasKey("QUALITY")) {
            detectDevice();
        } else {
            if (PlayerPrefs.GetString("QUALITY") == "HIGH") {
                detectDevice();
            } else if ( PlayerPrefs.GetString("QUALITY") == "LOW") {
                // A stored "LOW" caps the detected tier at medium.
                oldQualityLow=true;
                detectDevice();
            }
        }
        applySettings();

        Application.LoadLevel("menu");
    }

    /// <summary>
    /// Maps the device to tier 1 to 3 and stores it as NEW_LOW, NEW_MEDIUM or NEW_HIGH. On Android,
    /// a side of 1700 pixels or more gives phones tier 3 and tablets 2; 1200 or more gives phones 2
    /// and tablets 1; anything smaller gives 1. A 1920x1080 phone, for example, gets tier 3. On
    /// iOS, each listed generation has a fixed tier, unknown models get 3 and the rest get 1. Other
    /// platforms get 1.
    /// </summary>
    private void detectDevice() {
        int qualityLevel = 1;
        if (Application.platform == RuntimePlatform.Android)
        {
            Resolution r = Screen.currentResolution;
            if (r.height>=1700 || r.width >= 1700) {
                if (IsTablet())
                    qualityLevel = 2;
                else
                    qualityLevel = 3;
            }
            else if (r.height>=1200 || r.width >= 1200) {
                if (IsTablet())
                    qualityLevel = 1;
                else
                    qualityLevel = 2;
            }
            else
                qualityLevel = 1;

        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if (iPhoneSettings.generation == iPhoneGeneration.iPhone5)
                qualityLevel = 3;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPhone5C)
                qualityLevel = 3;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPhone5S)
                qualityLevel = 3;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPad5Gen)
                qualityLevel = 3;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPodTouch5Gen)
                qualityLevel = 2;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPhone4S)
                qualityLevel = 2;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPad4Gen)
                qualityLevel = 3;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPad3Gen)
                qualityLevel = 2;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPad2Gen)
                qualityLevel = 2;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPadMini2Gen)
                qualityLevel = 3;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPadMini1Gen)
                qualityLevel = 2;
            else if (iPhoneSettings.generation == iPhoneGeneration.iPhoneUnknown || iPhoneSettings.generation == iPhoneGeneration.iPadUnknown || iPhoneSettings.generation == iPhoneGeneration.iPodTouchUnknown)
                qualityLevel = 3;
            else
                qualityLevel = 1;
        } else
            qualityLevel = 1;
        if (oldQualityLow && qualityLevel == 3)
            qualityLevel = 2;
        if (qualityLevel==3) {
            PlayerPrefs.SetString("QUALITY", "NEW_HIGH");
        } else if (qualityLevel==2) {
            PlayerPrefs.SetString("QUALITY", "NEW_MEDIUM");
        } else {
            PlayerPrefs.SetString("QUALITY", "NEW_LOW");
        }
    }

    /// <summary>
    /// NEW_HIGH and NEW_MEDIUM select quality levels 2 and 1 with a 0.02 s physics step. NEW_LOW
    /// selects level 0 with a 0.04 s step (25 physics updates per second) and 4 solver iterations.
    /// Any other string leaves the settings untouched.
    /// </summary>
    private void applySettings() {
        int qualityLevel = QualitySettings.GetQualityLevel();
        if (PlayerPrefs.GetString("QUALITY") == "NEW_HIGH") {
            Time.fixedDeltaTime = 0.02f;
            if (qualityLevel!=2)
                QualitySettings.SetQualityLevel(2,true);
        } else if (PlayerPrefs.GetString("QUALITY") == "NEW_MEDIUM" ) {
            Time.fixedDeltaTime = 0.02f;
            if (qualityLevel!=1)
                QualitySettings.SetQualityLevel(1,true);
        }
        else if (PlayerPrefs.GetString("QUALITY") == "NEW_LOW" ) {
            Time.fixedDeltaTime = 0.04f;
            Physics.solverIterationCount = 4;
            if (qualityLevel!=0)
                QualitySettings.SetQualityLevel(0,true);
        }
    }
    private bool IsTablet ()
    {
        // Screen size in inches is pixels divided by dpi, and a diagonal of 6 inches or more
        // counts as a tablet. For example, 1280x800 at 213 dpi is about 6.0 by 3.8, a 7.1-inch
        // diagonal. A dpi of 0 makes the division infinite, which also counts as a tablet.
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        double size = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
        if (size >= 6) {
            return true;
        }
        return false;
    }
}
