/*
 * Opens the Facebook or Twitter page in the external browser when UI calls these methods.
 */
using UnityEngine;

public class SocialSender : MonoBehaviour {
    void Start () {

    }

    public void facebookLink() {
        Application.OpenURL("https://www.facebook.com/examplegamepage");
    }

    public void twitterLink() {
        Application.OpenURL("https://twitter.com/ExampleGamePage");
    }
}
