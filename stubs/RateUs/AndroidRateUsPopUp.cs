// Stand-in for the Android plugin's rate-us popup: plain, the host sees the question and gives the player's answer.
using UnityEngine;

public class AndroidRateUsPopUp : EventDispatcher {
	// The popup shown now, waiting for an answer; null when none.
	public static AndroidRateUsPopUp Current;

	public string title;
	public string message;
	public string url;

	public static AndroidRateUsPopUp Create (string title, string message, string url) {
		GameObject go = new GameObject("AndroidRateUsPopUp");
		DontDestroyOnLoad(go);
		AndroidRateUsPopUp popUp = go.AddComponent<AndroidRateUsPopUp>();
		popUp.title = title;
		popUp.message = message;
		popUp.url = url;
		Current = popUp;
		EngineHost.Say("popup", title + ": " + message);
		return popUp;
	}

	// Host: the player's answer, as the device gives it.
	public void Answer (AndroidDialogResult result) {
		if (Current == this) Current = null;
		if (result == AndroidDialogResult.RATED) Application.OpenURL(url);
		dispatch("complete", result);
		Destroy(gameObject);
	}
}
