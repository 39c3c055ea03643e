/*
 * Lazily creates one persistent AdMob controller that gates an ad behind two PlayerPrefs flags.
 * The Instance getter builds the GameObject, applies a saved REMOVE_ADS choice and initialises the
 * Android plugin. showIntersitial then calls ShowBanner only while ads are enabled and SHOW_ADMOB
 * is "TRUE".
 */
using UnityEngine;

public class AdMobController : MonoBehaviour
{
	private static AdMobController instance = null;

	public static AdMobController Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject tmpController = new GameObject("AdMobController");
				instance = tmpController.AddComponent<AdMobController>();
				DontDestroyOnLoad(tmpController);
				// A stored REMOVE_ADS of 1 turns ads off at creation; toggleAds can still change
				// it later.
				if(PlayerPrefs.HasKey("REMOVE_ADS") && PlayerPrefs.GetInt("REMOVE_ADS") == 1)
				{
					instance.adsEnabled = false;
				}
				// Plugin init happens once, on first access, even when ads were removed.
				AndroidAdMobBannerInterstitial.Instance.init(unit_id);
			}
			return instance;
		}
	}

	bool adsEnabled = true;

	public void toggleAds(bool showAds)
	{
		adsEnabled = showAds;
	}

	static string unit_id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

	public void showIntersitial()
	{
		if(adsEnabled)
		{
			if(PlayerPrefs.HasKey("SHOW_ADMOB") && PlayerPrefs.GetString("SHOW_ADMOB") == "TRUE")
			{
				AndroidAdMobBannerInterstitial.Instance.ShowBanner();
				// Resetting the flag makes each SHOW_ADMOB="TRUE" yield one showing until it is
				// set to TRUE again.
				PlayerPrefs.SetString("SHOW_ADMOB","FALSE");
			}
		}
	}
}
