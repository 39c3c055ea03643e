/*
 * Presentation side of the stalker mode. It plays the sound cues and shows the page counter for
 * three seconds. On death it hides the GUI, swaps to the death camera, and six seconds later stops
 * recording and resets through PointController.
 */
using UnityEngine;
using System.Collections;

public class SlenderController : MonoBehaviour {
    public AudioClip boomSound;
    public AudioClip bamSound;
    public AudioClip comingSound;
    public AudioClip preDieSound;
    public AudioClip pageSound;
    public AudioClip dieSound;
    public bool soundOn;
    private float startTimePage;
    public Camera mainCamera;
    public Camera deathCamera;
    public GameObject controls;
    public GameObject panel;
    public GameObject joystick;
    public GameObject revive;
    public GameObject panel2;
    public GameObject missionController;
    public UILabel pagesLabel;

    private string pageMessage;

    // Use this for initialization
    void Start () {
        soundOn = PointController.GetInstance().SoundOn;
        comingSoundStartTime = 0;
    }

    private void disableGUI() {
        controls.SetActive(false);
        panel.SetActive(false);
        joystick.SetActive(false);
        revive.SetActive(false);
        panel2.SetActive(false);
        missionController.SetActive(false);
    }

    public void collectedPage(string message) {
        // The text goes in a field because the coroutine is started by name and takes no argument.
        pageMessage = message;
        StartCoroutine("showMessage");
    }

    private IEnumerator showMessage() {
        pagesLabel.text = pageMessage;
        yield return new WaitForSeconds(3);
        pagesLabel.text = "";
        StopCoroutine("showMessage");
    }

    public void death() {
        disableGUI();
        mainCamera.gameObject.SetActive(false);
        deathCamera.gameObject.SetActive(true);
        StartCoroutine("deathOutro");
    }

    public void gameOver() {
        PointController.GetInstance().GetComponent<AudioSource>().enabled = false;
    }

    private IEnumerator deathOutro() {
        PointController.GetInstance().GetComponent<AudioSource>().enabled = false;
        PointController.GetInstance().SoundOn = false;
        // SoundOn is switched off just above, so this check uses the value this controller last
        // read, and the death sound plays only if sound was on then.
        if (soundOn)
            NGUITools.PlaySound(dieSound, 1, 1);
        yield return new WaitForSeconds(6);
        EveryplayController.Instance.stopRecording();
        PointController.GetInstance().reset();
    }
    private float comingSoundStartTime;

    public void playSound(string name) {
        // Reread on every call, so muting through PointController takes effect on the next cue.
        soundOn = PointController.GetInstance().SoundOn;
        if (!soundOn)
            return;
        if (name == "boom") {
            // "boom" darkens the scene: solid clear color, black fog from 20 to 40 units and far
            // clip at 40, then the boom clip plays on PointController's audio source.
            mainCamera.clearFlags = CameraClearFlags.SolidColor;
            RenderSettings.fogColor = Color.black;
            RenderSettings.fogStartDistance = 20;
            RenderSettings.fogEndDistance = 40;
            mainCamera.farClipPlane = 40;
            PointController.GetInstance().GetComponent<AudioSource>().clip = boomSound;
            PointController.GetInstance().GetComponent<AudioSource>().volume = 1;
            PointController.GetInstance().GetComponent<AudioSource>().Play();
        } else if (name == "coming") {
            // Limits the coming cue to one play per 3 seconds, because RandomMove requests it
            // every frame while health drains.
            if (Time.time - comingSoundStartTime >3)
                comingSoundStartTime = Time.time; else return;
            NGUITools.PlaySound(comingSound, 1, 1);
        } else if (name == "preDie") {
        } else if (name == "bam") {
            NGUITools.PlaySound(bamSound, 1, 1);
        } else if (name == "page") {
            NGUITools.PlaySound(pageSound, 1, 1);
        }
    }

}
