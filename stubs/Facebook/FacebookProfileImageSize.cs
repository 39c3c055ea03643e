// Stand-in for the Facebook plugin's profile image sizes: plain enum.
public enum FacebookProfileImageSize {
	large,
	square
}
