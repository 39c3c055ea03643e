// Stand-in for the game engine's audio (UnityEngine 4.x API): nothing is heard; each clip that starts reaches the host as a "sound".
using System.Collections.Generic;

namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object {
		/// Seconds; a placeholder clip lasts one second unless the scene says otherwise.
		public float length = 1;

		public AudioClip (string name) { this.name = name; }
	}

	public class AudioListener : Behaviour {
		public static bool pause;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float pitch = 1, volume = 1, dopplerLevel = 1, minDistance = 1, maxDistance = 500;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		bool playing, muted, waiting;
		float startedAt;
		static readonly List<AudioSource> awake = new List<AudioSource>();

		/// Playing until Stop, or until the clip's length (at this pitch) has passed in real time unless it loops.
		public bool isPlaying {
			get {
				return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length / System.Math.Abs(pitch == 0 ? 1 : pitch));
			}
		}

		/// Unmuting a source that is playing makes its clip heard from then on.
		public bool mute {
			get { return muted; }
			set { if (muted && !value && isPlaying && !waiting) Heard(); muted = value; }
		}

		void Heard () { if (!AudioListener.pause) EngineHost.Say("sound", clip.name); }

		/// Played on awake: heard only if still playing and unmuted once the frame that follows has run (its Starts may stop it).
		void Awake () {
			if (playOnAwake && Begin()) { waiting = true; awake.Add(this); }
		}

		internal static void FrameRun () {
			foreach (AudioSource a in awake) {
				if (a.waiting && !a.destroyed && a.enabled && !a.muted && a.isPlaying) a.Heard();
				a.waiting = false;
			}
			awake.Clear();
		}

		public void Play () {
			waiting = false;
			if (Begin() && !muted) Heard();
		}

		bool Begin () {
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return false;
			playing = true;
			startedAt = Time.realtimeSinceStartup;
			return true;
		}

		public void Stop () { playing = false; }

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) {
			if (clip != null && !AudioListener.pause) EngineHost.Say("sound", clip.name);
		}
	}
}
