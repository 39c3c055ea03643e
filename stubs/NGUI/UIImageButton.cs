// Stand-in for NGUI 3's UIImageButton: a button whose collider the scripts switch on and off.
using UnityEngine;

public class UIImageButton : MonoBehaviour {
}
