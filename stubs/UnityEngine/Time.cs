// Stand-in for the game engine's Time (UnityEngine 4.x API): frame times advanced by EngineHost.Step.
namespace UnityEngine {
	public static class Time {
		// Summed in double, so that waits of whole frames come out exact.
		internal static double now, fixedNow, real;

		/// Scaled seconds since the start.
		public static float time { get { return (float)now; } }
		/// Scaled length of this frame (of the fixed step inside FixedUpdate).
		public static float deltaTime { get; internal set; }
		/// Unscaled: advances by EngineHost.FrameSeconds each frame.
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
	}
}
