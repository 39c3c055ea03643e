using UnityEngine;

/// <summary>
/// Screen recording through Everyplay. Created on first use and kept across scene loads.
/// </summary>
public class EveryplayController : MonoBehaviour {

	private static EveryplayController instance;

	public static EveryplayController Instance {
		get {
			if (instance == null) {
				GameObject temp = new GameObject("EveryplayController");
				instance = temp.AddComponent<EveryplayController>();
				DontDestroyOnLoad(temp);
			}
			return instance;
		}
	}

	public bool checkDeviceEnabled () {
		return Everyplay.IsSupported() && Everyplay.IsRecordingSupported();
	}

	/// <summary>
	/// Records only when the device can and the player turned it on in Settings
	/// (EVERYPLAY_USER_ENABLED 1). The thumbnail is taken at a random time between thumbFrom and
	/// thumbTo seconds, and the recording stops at maxLength seconds.
	/// </summary>
	public void tryToStartRecordingWithRandomThumbnail (float thumbFrom, float thumbTo, float maxLength) {
		if (!checkDeviceEnabled() || PlayerPrefs.GetInt("EVERYPLAY_USER_ENABLED", 0) != 1)
			return;
		stopRecording();
		Everyplay.StartRecording();
		Invoke("takeThumbnail", Random.Range(thumbFrom, thumbTo));
		Invoke("stopRecording", maxLength);
	}

	void takeThumbnail () {
		Everyplay.TakeThumbnail();
	}

	public void pauseRecording () {
		Everyplay.PauseRecording();
	}

	public void resumeRecording () {
		if (Everyplay.IsRecording)
			Everyplay.ResumeRecording();
	}

	public void stopRecording () {
		CancelInvoke();
		Everyplay.StopRecording();
	}
}
