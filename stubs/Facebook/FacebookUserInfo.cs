// Stand-in for the Facebook plugin's user info: plain, there is no network, so no image is loaded.
public class FacebookUserInfo {
	public void LoadProfileImage (FacebookProfileImageSize size) {
	}
}
