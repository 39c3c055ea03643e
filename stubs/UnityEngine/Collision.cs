// Stand-in for the game engine's Collision (UnityEngine 4.x API): names the other object of a contact the host delivers.
namespace UnityEngine {
	public class Collision {
		public GameObject gameObject { get; private set; }

		public Collision (GameObject other) { gameObject = other; }

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
	}
}
