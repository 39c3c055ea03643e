using UnityEngine;

/// <summary>
/// The camera's follow point; Attack puts it on the goat each move.
/// </summary>
public class correctPosition : MonoBehaviour {

	public void updatePosition(Vector3 point) {
		transform.position = point;
	}
}
