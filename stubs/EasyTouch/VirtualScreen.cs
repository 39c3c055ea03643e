// Stand-in for EasyTouch's VirtualScreen: maps rectangles of a virtual screen onto the real one.
using UnityEngine;

public static class VirtualScreen {
	// The virtual screen's size; 0 means the real screen's.
	public static float width, height;

	public static Rect GetRealRect (Rect rect) {
		float x = width > 0f ? Screen.width / width : 1f;
		float y = height > 0f ? Screen.height / height : 1f;
		return new Rect(rect.x * x, rect.y * y, rect.width * x, rect.height * y);
	}
}
