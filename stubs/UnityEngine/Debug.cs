// Stand-in for the game engine's Debug (UnityEngine 4.x API): log lines go to the host; drawing does nothing.
namespace UnityEngine {
	public static class Debug {
		public static void Log (object message) { EngineHost.Say("log", message + ""); }
		public static void LogWarning (object message) { EngineHost.Say("warning", message + ""); }
		public static void LogError (object message) { EngineHost.Say("error", message + ""); }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}
}
