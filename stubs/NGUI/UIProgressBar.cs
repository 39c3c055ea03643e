// Stand-in for NGUI 3's UIProgressBar: a value kept within 0..1 and a number of steps.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	public int numberOfSteps;
	float mValue = 1f;

	public float value {
		get { return mValue; }
		set { mValue = System.Math.Clamp(value, 0f, 1f); }
	}
}
