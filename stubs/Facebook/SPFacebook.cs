// Stand-in for the Facebook plugin's SPFacebook: plain, no one can sign in here, so no user data or post succeeds.
using System.Collections.Generic;
using UnityEngine;

public class SPFacebook : EventDispatcher {
	public FacebookUserInfo userInfo;
	public List<FacebookUserInfo> firendsList = new List<FacebookUserInfo>();

	public bool IsLoggedIn {
		get { return false; }
	}

	public void Init () {
		answer("facebook_inited", null);
	}

	/// The sign-in request shows; it is never answered.
	public void Login (string scopes) {
		EngineHost.Say("popup", "Facebook sign-in, asking for " + scopes);
	}

	public void Logout () {
	}

	public void Post (string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference) {
		answer("post_failed", null);
	}
}
