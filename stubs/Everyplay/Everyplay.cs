// Stand-in for the Everyplay screen-recording service: plain, nothing is captured; the state is kept.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay {
	// Metadata of the current or last recording.
	public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();

	public static bool IsRecording { get; private set; }
	public static bool IsPaused { get; private set; }
	public static bool HasRecording { get; private set; }
	public static bool HasThumbnail { get; private set; }

	public static bool IsSupported () {
		return true;
	}

	public static bool IsRecordingSupported () {
		return true;
	}

	public static void SetMetadata (string key, object value) {
		Metadata[key] = value;
	}

	public static void StartRecording () {
		Metadata.Clear();
		HasThumbnail = false;
		IsPaused = false;
		IsRecording = true;
	}

	public static void PauseRecording () {
		if (IsRecording) IsPaused = true;
	}

	public static void ResumeRecording () {
		IsPaused = false;
	}

	public static void StopRecording () {
		if (!IsRecording) return;
		IsRecording = false;
		IsPaused = false;
		HasRecording = true;
	}

	public static void TakeThumbnail () {
		if (IsRecording) HasThumbnail = true;
	}

	public static void PlayLastRecording () {
		if (HasRecording) EngineHost.Say("popup", "Everyplay replay of the last recording");
	}
}
