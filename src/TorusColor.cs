/*
 * Tints this object's material blue whenever changeColor is called.
 */
using UnityEngine;

public class TorusColor : MonoBehaviour {

    public void changeColor() {
        renderer.material.color = Color.blue;
    }
}
