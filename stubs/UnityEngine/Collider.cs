// Stand-in for the game engine's colliders (UnityEngine 4.x API): they hold their settings; Physics rays use their boxes.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true, isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one, center;
	}

	public class MeshCollider : Collider {
		public bool convex;
	}
}
