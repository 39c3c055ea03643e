// Stand-in for the game engine's Mathf (UnityEngine 4.x API).
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180f;

		public static float Abs (float f) { return Math.Abs(f); }
		public static float Sin (float f) { return (float)Math.Sin(f); }
		public static float Cos (float f) { return (float)Math.Cos(f); }
		public static float Pow (float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt (float f) { return (float)Math.Sqrt(f); }

		/// Lerp between angles in degrees along the shorter way round; t is clamped to 0..1.
		public static float LerpAngle (float a, float b, float t) {
			float d = (b - a) % 360f;
			if (d < 0) d += 360f;
			if (d > 180f) d -= 360f;
			return a + d * (t < 0 ? 0 : t > 1 ? 1 : t);
		}
	}
}
