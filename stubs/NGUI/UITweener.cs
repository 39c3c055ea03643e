// Stand-in for NGUI 3's tweens (UITweener, TweenAlpha, TweenPosition, TweenColor), run on unscaled time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor, last;
	bool forward = true, playing;

	public void ResetToBeginning () {
		factor = forward ? 0f : 1f;
	}

	public void Play () {
		Play(true);
	}

	public void Play (bool forward) {
		this.forward = forward;
		playing = true;
		enabled = true;
		last = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// The tween runs only after Play and stops once at the end, unlike NGUI, where an enabled
	/// tween plays by itself and may loop or ping-pong through an animation curve.
	/// </summary>
	void Update () {
		if (!playing)
			return;
		float now = Time.realtimeSinceStartup;
		float step = duration > 0f ? (now - last) / duration : 1f;
		last = now;
		factor = System.Math.Clamp(factor + (forward ? step : -step), 0f, 1f);
		Sample(factor);
		if (factor == (forward ? 1f : 0f)) {
			playing = false;
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected abstract void Sample (float f);
}

public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	public float alpha {
		get {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
				return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : mAlpha;
		}
		set {
			mAlpha = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
				w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null)
				p.alpha = value;
		}
	}

	protected override void Sample (float f) {
		alpha = from + (to - from) * f;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void Sample (float f) {
		transform.localPosition = Vector3.Lerp(from, to, f);
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;

	protected override void Sample (float f) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
			w.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}
}
