using UnityEngine;

/// <summary>
/// Colour square on the customization screen: hue left to right, brightness bottom to top.
/// startPos and sizeFull are in screen pixels, bottom-left origin like the touches.
/// </summary>
public class ColorPicker : MonoBehaviour {

	public Vector2 startPos;
	public int sizeFull;
	public Renderer goatRenderer;
	public bool shown;

	public void StartPicker () {
		shown = true;
	}

	/// <summary>
	/// true hides the picker, false shows it again.
	/// </summary>
	public void stopPicker (bool stop) {
		shown = !stop;
	}

	void On_TouchStart (Gesture gesture) {
		pick(gesture.position);
	}

	void On_TouchDown (Gesture gesture) {
		pick(gesture.position);
	}

	void pick (Vector2 pos) {
		if (!shown || sizeFull <= 0)
			return;
		if (!new Rect(startPos.x, startPos.y, sizeFull, sizeFull).Contains(pos))
			return;
		float hue = (pos.x - startPos.x) / sizeFull;
		float value = (pos.y - startPos.y) / sizeFull;
		goatRenderer.material.color = hueValue(hue, value);
	}

	// Full saturation: hue 0 red, 1/3 green, 2/3 blue; value 0 black.
	static Color hueValue (float h, float v) {
		float h6 = h * 6f;
		int i = (int)h6;
		float f = h6 - i;
		float q = v * (1f - f);
		float t = v * f;
		switch (i % 6) {
			case 0: return new Color(v, t, 0);
			case 1: return new Color(q, v, 0);
			case 2: return new Color(0, v, t);
			case 3: return new Color(0, q, v);
			case 4: return new Color(t, 0, v);
			default: return new Color(v, 0, q);
		}
	}
}
