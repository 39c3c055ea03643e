// Stand-in for the game engine's joints (UnityEngine 4.x API): they only hold the connected body.
namespace UnityEngine {
	public class Joint : Component {
		public Rigidbody connectedBody;
	}

	public class CharacterJoint : Joint { }
}
