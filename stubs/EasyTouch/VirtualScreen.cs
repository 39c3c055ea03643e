// Stand-in for EasyTouch's VirtualScreen: plain, the virtual screen is the real one, so a rectangle maps onto itself.
using UnityEngine;

public static class VirtualScreen {
	public static Rect GetRealRect (Rect rect) {
		return rect;
	}
}
