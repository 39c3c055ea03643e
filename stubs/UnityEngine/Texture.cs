// Stand-in for the game engine's textures (UnityEngine 4.x API): named placeholders without pixels.
namespace UnityEngine {
	public class Texture : Object {
		public Texture (string name) { this.name = name; }
	}

	public class Texture2D : Texture {
		public Texture2D (string name) : base(name) { }
	}

	public class RenderTexture : Texture {
		public RenderTexture (string name) : base(name) { }
	}
}
