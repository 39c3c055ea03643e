/*
 * Shares a score by opening Twitter's tweet-intent URL in the browser, prefilled with the message,
 * image link, related store link and language.
 */
using UnityEngine;

public class TwitterAndroid : MonoBehaviour {

	string Address = "http://twitter.com/intent/tweet";
	private bool TwitterShare;

	public void setTwitterShare(bool share){
		this.TwitterShare = share;
	}
	
	public void shareOnTwitter(int score){
		postRecord (score);
	}

	private void postRecord(int score)
	{
		// Each value is escaped separately so spaces, '#' and ':' inside it cannot break the query
		// string or start a fragment.
		var formattedUrl = Address + "?text=" + WWW.EscapeURL ("I've just scored "+ score +" points in #GoatRampage! http://tinyurl.com/nv6qpev") +
			"&url=" + WWW.EscapeURL ("http://eltatra.example/images/Goat_Rampage.png") +
				"&related=" + WWW.EscapeURL ("https://play.google.com/store/apps/details?id=com.eltatra.goat.rampage.pro") +
				"&lang=" + WWW.EscapeURL ("en");

		Application.OpenURL (formattedUrl);
	}
}
