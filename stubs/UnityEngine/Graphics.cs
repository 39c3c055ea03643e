// Stand-in for the game engine's Graphics and rendering settings (UnityEngine 4.x API): values are kept, nothing is drawn.
namespace UnityEngine {
	public static class Graphics {
		public static void Blit (Texture source, RenderTexture dest, Material mat) { }
	}

	/// Per scene: back to the defaults when a scene loads.
	public static class RenderSettings {
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity, fogStartDistance, fogEndDistance;

		static RenderSettings () { Defaults(); }

		internal static void Defaults () {
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f);
			fogDensity = 0.01f;
			fogStartDistance = 0;
			fogEndDistance = 300;
		}
	}

	public static class QualitySettings {
		static int level;

		public static int GetQualityLevel () { return level; }
		public static void SetQualityLevel (int index, bool applyExpensiveChanges = true) { level = index; }
	}

	public class Projector : Behaviour { }
}
