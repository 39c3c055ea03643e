/*
 * Wraps the SPFacebook singleton so the game can log a player in and post their record score. The
 * lazy Instance getter creates a persistent GameObject and registers the event handlers once,
 * after which SPFacebook drives them. initAndroidFacebook starts Init, whose facebook_inited event
 * sends an existing session to OnAuth. shareOnFacebook posts straight away when authenticated,
 * otherwise it requests a login and OnAuth posts later if sharing was enabled and the scene is not
 * "menu". Static flags keep login and loaded-data state shared across instances.
 */
using UnityEngine;

public class FacebookAndroid : MonoBehaviour {

	private static bool IsUserInfoLoaded = false;
	private static bool IsFrindsInfoLoaded;
	private static bool IsAuntifivated;

	private bool listernersAdded;

	private bool FacebookShare;


	private static FacebookAndroid instance = null;
	public static FacebookAndroid Instance{
		get{
			if(instance == null){
				GameObject faceController = new GameObject("FBAndroid");
				instance = faceController.AddComponent<FacebookAndroid>();
				DontDestroyOnLoad(faceController);
				instance.StartState();
			}
			return instance;
		}
	}

	public void StartState()
	{
		// The guard stops repeated calls from registering every handler a second time.
		if(listernersAdded) return;


		Singletone<SPFacebook>.instance.addEventListener("facebook_inited", OnInit);
		Singletone<SPFacebook>.instance.addEventListener("authentication_succeeded", OnAuth);


		Singletone<SPFacebook>.instance.addEventListener("user_data_loaded", OnUserDataLoaded);
		Singletone<SPFacebook>.instance.addEventListener("user_data_failed_to_load", OnUserDataLoadFailed);

		Singletone<SPFacebook>.instance.addEventListener("friends_data_loaded", OnFriendsDataLoaded);
		Singletone<SPFacebook>.instance.addEventListener("friends_failed_to_load", OnFriendDataLoadFailed);

		Singletone<SPFacebook>.instance.addEventListener("post_failed", OnPostFailed);
		Singletone<SPFacebook>.instance.addEventListener("post_succeeded", OnPost);

		Singletone<SPFacebook>.instance.addEventListener("game_focus_changed", OnFocusChanged);

		listernersAdded = true;

	}
	
	
	public void initAndroidFacebook()
	{
		Singletone<SPFacebook>.instance.Init();
	}

	private void completionHandler(string error, object result)
	{
		if(error!=null)
		{
			Debug.LogError(error);
		}else{
			print("tu byl prime");
		}
	}

	#region Focus event handler
	private void OnFocusChanged(CEvent e)
	{
		//bool value converted back from object
		bool isGameShown = (bool)e.data;
		// The event carries a boxed bool; a timeScale of 0 freezes time-scaled updates while the
		// game is hidden, and 1 restores normal speed.
		if(!isGameShown)
		{
			Time.timeScale =0;
			// Pause
		}else{
			// Unpause
			Time.timeScale =1;
		}
	}
	#endregion


	#region Custom User and Friends info event handlers
	
	private void OnUserDataLoadFailed()
	{
		Debug.Log("Opps, user data load failed, something was wrong");
	}

	private void OnUserDataLoaded()
	{
		IsUserInfoLoaded = true;
		//lets load user profile image immediately after user info loaded
		Singletone<SPFacebook>.instance.userInfo.LoadProfileImage(FacebookProfileImageSize.large);
	}

	private void OnFriendDataLoadFailed()
	{
		Debug.Log("Opps, friends data load failed, something was wrong");
	}

	private void OnFriendsDataLoaded()
	{
		// Each friend's square profile image is requested once the list arrives, before the loaded
		// flag is set.
		foreach (FacebookUserInfo user in Singletone<SPFacebook>.instance.firendsList)
		{
			//lets load each of firend's profile images
			user.LoadProfileImage(FacebookProfileImageSize.square);
		}
		IsFrindsInfoLoaded = true;
	}
	#endregion
	#region Auth event handlers
	private void OnInit()
	{
		if( Singletone<SPFacebook>.instance.IsLoggedIn)
		{
			OnAuth();
		}else{
			Debug.Log("user Login -> fale");
		}
	}
	
	private void OnAuth()
	{
		IsAuntifivated = true;

		// Auto-posting after login needs setFacebookShare(true) and a scene other than "menu"; the
		// 0 passed below is replaced inside postRecord.
		if(Application.loadedLevelName!="menu" && FacebookShare){
			int score =0;
			postRecord(score);
		}
	}

	private void OnPost()
	{
		Debug.Log("Posting complete");
	}
	
	private void OnPostFailed()
	{
		Debug.Log("Opps, post failed, something was wrong");
	}
	#endregion
	
	private void LogOut()
	{

		// Clearing these flags makes the next share start a fresh login.
		IsUserInfoLoaded = false;
		IsAuntifivated = false;

		Singletone<SPFacebook>.instance.Logout();
	}

	public void shareOnFacebook(int score){

		// Before authentication only a login with email and publish_actions is requested; the post
		// itself then comes from OnAuth.
		if (!IsAuntifivated){
			Singletone<SPFacebook>.instance.Login("email,publish_actions");
		}else{
			postRecord (score);
		}
	}

	public void postRecord(int score)
	{	
		// The argument is overwritten with PointController's stored RECORD, so the posted number
		// is always the saved record.
		score = PointController.GetInstance().RECORD;
		string room = "Country level";
		// Scene name picks the room text: "level2" gives Warehouse, "level3" City, and any other
		// scene Country.
		if(Application.loadedLevelName== "level2")
			room ="Warehouse level";
		else if (Application.loadedLevelName == "level3")
			room = "City level";

		Debug.Log("facebook postRecord");

		Singletone<SPFacebook>.instance.Post(
			string.Empty,
			"https://play.google.com/store/apps/details?id=com.eltatra.goat.rampage.pro",
			"Goat Rampage: " + score + " points ",
			"Goat Rampage - the most ridiculous animal simulator for mobile!",
			"I've just scored " + score + " points in Goat Rampage " + room +"! ",
			"http://eltatra.example/images/Goat_Rampage.png",
			string.Empty,
			string.Empty, string.Empty);

	}

	public void setFacebookShare(bool share)
	{
		this.FacebookShare = share;
	}
}
