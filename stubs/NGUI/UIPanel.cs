// Stand-in for NGUI 3's UIPanel: holds the alpha of the widgets under it.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}
