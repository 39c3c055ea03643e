// Stand-in for the game engine's Resources, WWW, SendMessageOptions and script attributes (UnityEngine 4.x API).
using System;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public static class Resources {
		/// The asset the host registered under that path, or null.
		public static Object Load (string path) {
			Object o;
			EngineHost.assets.TryGetValue(path, out o);
			return o;
		}
	}

	public class WWW {
		public static string EscapeURL (string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) { }
	}

	/// AddComponent adds the required component first when it is missing.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
