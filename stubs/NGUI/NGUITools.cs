// Stand-in for NGUI 3's NGUITools: sounds (reported to the host unless the listener is paused) and activation.
using UnityEngine;

public static class NGUITools {
	public static float soundVolume = 1f;

	public static void PlaySound (AudioClip clip, float volume = 1f, float pitch = 1f) {
		if (clip != null && volume * soundVolume > 0f && !AudioListener.pause)
			EngineHost.Say("sound", clip.name);
	}

	public static void SetActive (GameObject go, bool state) {
		go.SetActive(state);
	}
}
