// Stand-in for the game engine's LayerMask (UnityEngine 4.x API).
namespace UnityEngine {
	public struct LayerMask {
		public int value;

		public static implicit operator int (LayerMask m) { return m.value; }
		public static implicit operator LayerMask (int v) { LayerMask m; m.value = v; return m; }
	}
}
