// Stand-in for the Facebook plugin's SPFacebook: plain, no one can sign in here, so no user data or post succeeds.
using System.Collections.Generic;

public class SPFacebook : EventDispatcher {
	public FacebookUserInfo userInfo;
	public List<FacebookUserInfo> firendsList = new List<FacebookUserInfo>();
	// Every Login request's permissions, in order.
	public List<string> loginRequests = new List<string>();

	public bool IsLoggedIn {
		get { return false; }
	}

	public void Init () {
		answer("facebook_inited", null);
	}

	public void Login (string scopes) {
		loginRequests.Add(scopes);
	}

	public void Logout () {
	}

	public void Post (string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference) {
		answer("post_failed", null);
	}
}
