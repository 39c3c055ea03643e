// Stand-in for EasyTouch's EasyTouch and Gesture: reserved areas, and the host's touches broadcast as gestures.
using System.Collections.Generic;
using UnityEngine;

public class Gesture {
	public Vector2 position, deltaPosition, startPosition;
}

public class EasyTouch : MonoBehaviour {
	public List<Rect> reservedAreas = new List<Rect>();
	public List<Rect> reservedGuiAreas = new List<Rect>();
	public List<Rect> reservedVirtualAreas = new List<Rect>();

	// The finger on the screen: one Gesture for the whole touch, as its listeners keep it.
	static Gesture touch = new Gesture();

	// Host: a finger goes down at pos (On_TouchStart).
	public static void TouchStart (Vector2 pos) {
		touch = new Gesture();
		touch.startPosition = touch.position = pos;
		EngineHost.Broadcast("On_TouchStart", touch);
	}

	// Host: the finger moves to pos (On_TouchDown with the move as deltaPosition).
	public static void TouchMove (Vector2 pos) {
		touch.deltaPosition = pos - touch.position;
		touch.position = pos;
		EngineHost.Broadcast("On_TouchDown", touch);
	}

	// Host: the finger lifts (On_TouchUp).
	public static void TouchEnd () {
		touch.deltaPosition = Vector2.zero;
		EngineHost.Broadcast("On_TouchUp", touch);
	}
}
