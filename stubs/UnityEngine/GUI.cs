// Stand-in for the game engine's immediate GUI (UnityEngine 4.x API): labels drawn in OnGUI are collected in EngineHost.GuiLabels.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle {
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin {
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		/// The skin's shared style of that name.
		public GUIStyle GetStyle (string styleName) {
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s)) styles[styleName] = s = new GUIStyle();
			return s;
		}
	}

	public static class GUI {
		public static GUISkin skin { get; set; } = new GUISkin();
		public static void Label (Rect position, string text, GUIStyle style) { EngineHost.GuiLabels.Add(text); }
	}
}
