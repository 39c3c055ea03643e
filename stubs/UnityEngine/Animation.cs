// Stand-in for the game engine's legacy Animation (UnityEngine 4.x API): named placeholder clips and their states; nothing moves.
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationClip : Object {
		public float length = 1;

		public AnimationClip (string name) { this.name = name; }
	}

	public class AnimationState {
		public AnimationClip clip;
		public string name;
		public float speed = 1, time;

		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;

		/// Host-facing: the scene adds its clips by name.
		public void AddClip (AnimationClip c, string name) {
			AnimationState s = new AnimationState();
			s.clip = c;
			s.name = name;
			states[name] = s;
		}

		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }

		public AnimationClip GetClip (string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool IsPlaying (string name) { return playing != null && playing.name == name; }

		/// Plays the default clip.
		public bool Play () {
			if (clip == null) return false;
			foreach (AnimationState s in states.Values) if (s.clip == clip) return Play(s.name);
			AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play (string name) {
			AnimationState s = this[name];
			if (s == null) return false;
			playing = s;
			return true;
		}

		public void CrossFade (string name) { Play(name); }
	}
}
