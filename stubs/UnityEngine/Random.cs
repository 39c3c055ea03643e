// Stand-in for the game engine's Random (UnityEngine 4.x API), seedable through Random.seed.
namespace UnityEngine {
	public static class Random {
		static int s = System.Environment.TickCount;
		static System.Random rng = new System.Random(s);

		public static int seed {
			get { return s; }
			set { s = value; rng = new System.Random(value); }
		}

		/// 0..1, both ends included.
		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }

		/// min included, max excluded.
		public static int Range (int min, int max) { return max <= min ? min : rng.Next(min, max); }

		/// min and max both included.
		public static float Range (float min, float max) { return min + (max - min) * value; }

		public static Vector2 insideUnitCircle {
			get {
				Vector2 p;
				do { p = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); } while (p.sqrMagnitude > 1);
				return p;
			}
		}

		public static Vector3 onUnitSphere {
			get {
				Vector3 p;
				do { p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (p.sqrMagnitude > 1 || p.sqrMagnitude < 1e-4f);
				return p.normalized;
			}
		}
	}
}
