/*
 * Shows a promotion panel with two alternating images, gated by a persisted enable flag and the
 * shared CatAdTimer cooldown. Each show increments a persisted counter, whose parity picks the
 * image next time, and blocks further shows for timeBetweenShow seconds. Opening the store link
 * hides the panel and turns the flag off.
 */
using UnityEngine;

public class CatAd : MonoBehaviour
{
	public static string CAT_AD_ENABLED="CAT_AD_ENABLED";
	public static string CAT_AD_COUNT = "CAT_AD_COUNT";
	public static string CAT_AD_LAUNCHED = "CAT_AD_LAUNCHED";
	public static float timeBetweenShow=300f;
	
	public UITexture catAd1;
	public UITexture catAd2;
	private static CatAd instance;
	
	// Use this for initialization
	void Start ()
	{
		NGUITools.SetActive(gameObject,false);
	}
		
	public bool tryToShowCatAd(){
		
		int tempCounter=PlayerPrefs.GetInt (CAT_AD_COUNT, 0);
		// The flag defaults to 0, so nothing shows until CAT_AD_ENABLED is stored as 1.
		if (PlayerPrefs.GetInt (CAT_AD_ENABLED,0)==1 && CatAdTimer.Instance.canShow()){

			// An even count shows catAd1 and an odd count shows catAd2. For example, count 3 picks
			// catAd2, and showing raises it to 4, so catAd1 comes next.
			if(tempCounter%2==0){
				showCatAd(true);
			}else{
				showCatAd(false);
			}
			return true;
		}else{
			return false;
		}
		
		
	}
	
	public void showCatAd(bool funComingTowardsYou){
		NGUITools.SetActive(gameObject,true);
		catAd1.enabled=funComingTowardsYou;
		catAd2.enabled=!funComingTowardsYou;
		
		int tempCounter=PlayerPrefs.GetInt (CAT_AD_COUNT, 0);
		tempCounter=tempCounter+1;
		PlayerPrefs.SetInt (CAT_AD_COUNT, tempCounter);
		CatAdTimer.Instance.saveNextTime(timeBetweenShow);
	}
	
	public static void disableCatAd(){
		PlayerPrefs.SetInt (CAT_AD_ENABLED, 0);
	}
	
	public void hideCatAd(){
		NGUITools.SetActive(gameObject,false);
	}
		
	public void openCatURL(){
		
		hideCatAd();
		// Because PlayerPrefs persists, clearing the flag keeps tryToShowCatAd returning false in
		// later sessions too.
		disableCatAd();
		
		if ((Application.platform == RuntimePlatform.IPhonePlayer)){
			Application.OpenURL("itms-apps://itunes.apple.com/app/id000000000");
		}else if((Application.platform == RuntimePlatform.Android)){
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.catgame");
		}else{
			print("CatAdOpenUrl");
		}
	}
}
