// Stand-in for the game engine's renderers (UnityEngine 4.x API): they hold enabled and materials; nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		Material own;

		/// This renderer's own copy of sharedMaterial, made on first read.
		public Material material {
			get {
				if (own == null) own = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Diffuse");
				return own;
			}
			set { sharedMaterial = value; own = null; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer {
		public float startWidth = 1, endWidth = 1;
	}
}
