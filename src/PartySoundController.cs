/*
 * Mutes the PointController's audio while any collider is inside this trigger. From 5 s after
 * start, it checks the DJ collider every second. Once that collider is disabled, it destroys the
 * arrow, unmutes PointController, silences the party music and talk, and stops checking. After
 * that, trigger events no longer mute anything.
 */
using UnityEngine;

public class PartySoundController : MonoBehaviour {
	AudioSource party_music_source;
	AudioSource party_talk_source;
	public GameObject party_talk;
	public GameObject arrow_object;
	public BoxCollider DJ;
	private bool dj_is_dead;
	// Use this for initialization
	void Start () {
		dj_is_dead = false;
		party_music_source = this.GetComponent<AudioSource>();
		party_talk_source = party_talk.GetComponent<AudioSource> ();
		InvokeRepeating ("checkDJ", 5.0f, 1.0f);
	}

	void checkDJ()
	{
		if (!DJ.enabled) {
			Destroy (arrow_object.gameObject);
			PointController.GetInstance().GetComponent<AudioSource>().mute = false;
			party_talk_source.mute = true;
			party_music_source.mute = true;
			CancelInvoke ("checkDJ");
			dj_is_dead = true;
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if (!dj_is_dead) {
			PointController.GetInstance().GetComponent<AudioSource> ().mute = true;
		}
			
	}

	void OnTriggerExit(Collider collider)
	{
		if (!dj_is_dead) {
			PointController.GetInstance().GetComponent<AudioSource>().mute = false;
		}

	}
	
}
