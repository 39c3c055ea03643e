// Stand-in for the game engine's Input (UnityEngine 4.x API): keys the host presses with EngineHost.PressKey.
using System;

namespace UnityEngine {
	public enum KeyCode { None = 0, Escape = 27, A = 97, D = 100, E = 101, S = 115, W = 119 }

	public static class Input {
		public static bool GetKey (KeyCode key) { return EngineHost.keys.Contains(key); }
		public static bool GetKey (string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKey(k); }
		/// A pressed key is down for exactly one frame.
		public static bool GetKeyDown (KeyCode key) { return GetKey(key); }
	}
}
