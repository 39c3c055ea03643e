// Stand-in for the Android AdMob plugin's interstitial: plain, there is no ad network; the host sees an ad shown.
using UnityEngine;

public class AndroidAdMobBannerInterstitial : MonoBehaviour {
	public string unitId;

	public static AndroidAdMobBannerInterstitial Instance {
		get { return Singletone<AndroidAdMobBannerInterstitial>.instance; }
	}

	public void init (string unitId) {
		this.unitId = unitId;
	}

	public void ShowBanner () {
		EngineHost.Say("ad", "AdMob interstitial " + unitId);
	}
}
