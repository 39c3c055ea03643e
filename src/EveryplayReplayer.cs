using UnityEngine;

/// <summary>
/// The HUD's replay button; a press (replay) plays the last recording back. The button object is
/// shown at one of its slots only when a finished recording exists.
/// </summary>
public class EveryplayReplayer : MonoBehaviour {

	// The button's object; this object when not set.
	public GameObject button;
	// Local positions of the button's slots on the record popup.
	public Vector3[] positions;
	// Local position in the pause panel.
	public Vector3 mainPosition;

	void Start () {
		hideReplayer();
	}

	/// <summary>
	/// Shows the button at positions[slot] when show is true and a recording exists; returns
	/// whether it is shown.
	/// </summary>
	public bool showReplayerInPosition (int slot, bool show) {
		if (!show || !Everyplay.HasRecording) {
			hideReplayer();
			return false;
		}
		showAt(positions[slot]);
		return true;
	}

	public void showMainReplayer () {
		if (Everyplay.HasRecording)
			showAt(mainPosition);
	}

	public void hideReplayer () {
		getButton().SetActive(false);
	}

	public void replay () {
		Everyplay.PlayLastRecording();
	}

	void showAt (Vector3 position) {
		getButton().transform.localPosition = position;
		getButton().SetActive(true);
	}

	GameObject getButton () {
		if (button == null)
			button = gameObject;
		return button;
	}
}
