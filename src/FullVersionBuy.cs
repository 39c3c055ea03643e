/*
 * OnBoundryEnter records the time and OnGUI then shows a free-version notice and keeps the buy
 * button active for 3 seconds, after which both are hidden. buy opens the store page on iOS or
 * Android and does nothing elsewhere.
 */
using UnityEngine;

public class FullVersionBuy : MonoBehaviour {
	public float startTime;
	bool displayText;
	
	public GameObject fullButton;
	
	// Use this for initialization
	void Awake () {
		startTime = 0;
		displayText = false;
	}
	
	public void OnBoundryEnter()
	{
		startTime = Time.time;
		fullButton.SetActive(true);
		displayText = true;

	}
	
	void OnGUI()
	{
		// A startTime of 0, as set in Awake, means the notice has never been triggered.
		if((startTime!=0)&&( (Time.time - startTime) < 3))
		{
			GUIStyle labelStyle = GUI.skin.GetStyle("Label");
			// GetStyle returns the skin's shared Label style, so these settings also apply to
			// other GUI labels drawn with that skin.
			labelStyle.fontSize = 30;
			labelStyle.alignment = TextAnchor.UpperCenter;
			
			GUI.Label(new Rect((Screen.width/2)-275,(Screen.height/2)-120, 550, 150) , "This area is unavailable in the free version. To get the Full Version click the button below:",labelStyle);
		}
		else
		{
			displayText = false;
			fullButton.SetActive(false);
		}
			
		if(!displayText)
		{
			fullButton.SetActive(false);
		}
		else
		{
			fullButton.SetActive(true);
		}

	}
	
	public void buy()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/goat-rampage/idAPP_STORE_ID");
		} 
		else if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=ANDROID_PACKAGE_NAME");
		}
	}
}
