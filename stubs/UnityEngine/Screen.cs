// Stand-in for the game engine's Screen and iPhoneSettings (UnityEngine 4.x API): a phone's fixed screen.
namespace UnityEngine {
	public struct Resolution {
		public int width, height, refreshRate;
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320; } }
		public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720, refreshRate = 60 }; } }
		public static bool showCursor { get; set; } = true;
	}

	public enum iPhoneGeneration { Unknown, iPhone4S, iPad2Gen, iPad3Gen, iPad4Gen, iPad5Gen, iPadMini1Gen, iPadMini2Gen, iPhone5, iPhone5C, iPhone5S,
		iPodTouch5Gen, iPhoneUnknown, iPadUnknown, iPodTouchUnknown }

	/// Not an iOS device here.
	public static class iPhoneSettings {
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}
}
