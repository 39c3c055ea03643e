// Stand-in for the Everyplay screen-recording service: plain, nothing is captured; each change of the recording reaches the host as a "recording" line.
using UnityEngine;

public static class Everyplay {
	static bool paused;

	public static bool IsRecording { get; private set; }
	public static bool HasRecording { get; private set; }

	public static bool IsSupported () {
		return true;
	}

	public static bool IsRecordingSupported () {
		return true;
	}

	// Nothing here reads a recording's metadata.
	public static void SetMetadata (string key, object value) {
	}

	public static void StartRecording () {
		paused = false;
		IsRecording = true;
		EngineHost.Say("recording", "started");
	}

	public static void PauseRecording () {
		if (!IsRecording || paused) return;
		paused = true;
		EngineHost.Say("recording", "paused");
	}

	public static void ResumeRecording () {
		if (!paused) return;
		paused = false;
		EngineHost.Say("recording", "resumed");
	}

	public static void StopRecording () {
		if (!IsRecording) return;
		IsRecording = false;
		paused = false;
		HasRecording = true;
		EngineHost.Say("recording", "stopped");
	}

	// No thumbnail is kept here.
	public static void TakeThumbnail () {
	}

	public static void PlayLastRecording () {
		if (HasRecording) EngineHost.Say("popup", "Everyplay replay of the last recording");
	}
}
