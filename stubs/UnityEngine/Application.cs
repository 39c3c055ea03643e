// Stand-in for the game engine's Application (UnityEngine 4.x API): scene loads through EngineHost, quit, URLs told to the host.
namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		/// The target that the game's store, ads and social code serve.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// Loads at the end of the frame.
		public static void LoadLevel (string name) { EngineHost.pendingLoad = name; }
		public static void Quit () { EngineHost.QuitRequested = true; EngineHost.Say("quit", ""); }
		/// No browser here: the host is told the address.
		public static void OpenURL (string url) { EngineHost.Say("url", url); }
	}
}
