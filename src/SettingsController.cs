/*
 * Settings screen that loads sound, music, recording and quality choices from PlayerPrefs in
 * Start. Each on/off choice is shown by an "off" sprite at alpha 1, hidden at alpha 0. The toggle
 * methods change only fields and sprites. backToMenu writes sound, music and recording to
 * PlayerPrefs, then either loads SplashScreen or, if quality differs from the value loaded at
 * Start, opens a confirmation popup. PopupYes stores the new quality and quits the application,
 * while PopupNo restores quality from PlayerPrefs and closes the popup.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour {

	public UISprite	AudioOff;
	public UISprite	SoundOff;
	public UISprite	RecordingOff;

	private bool SoundOn;
	private bool MusicOn;
	private bool RecordingOn;
	/// <summary>
	/// quality is the pending level from 1 to 3 shown on the label; currentQuality is the level
	/// loaded at Start, which backToMenu compares against.
	/// </summary>
	private int quality;
	private int currentQuality;

	public UIImageButton	SoundButton;
	public UIImageButton	MusicButton;
	public UIImageButton	RecordingButton;

	public UILabel			recordingLabel;
	public UILabel			QualityLabel;

	public TweenAlpha		Popup;
	public Collider			PopupButtonYes;
	public Collider			PopupButtonNo;
	

	private static string QUALITY_HIGH = "high";
	private static string QUALITY_LOW = "low";
	private static string QUALITY_MEDIUM = "medium";
	
	void Start () {
		
		SoundOn = true;
		MusicOn = true;
		RecordingOn = true;
		// Defaults used when a key is missing. If QUALITY holds an unknown string, quality and
		// currentQuality also stay at 1.
		quality = 1;
		currentQuality = 1;
		
		// Any stored value other than TRUE means off. When the key is missing, it is written as
		// TRUE and the sprite is left as it is.
		if (PlayerPrefs.HasKey("SOUND"))
		{
			if (PlayerPrefs.GetString("SOUND") == "TRUE")
			{
				SoundOn = true;
			}
			else
			{
				SoundOn = false;
			}
			setSound(SoundOn);
		}
		else
		{
			PlayerPrefs.SetString("SOUND", "TRUE");
		}
		
		if (PlayerPrefs.HasKey("MUSIC"))
		{
			if (PlayerPrefs.GetString("MUSIC") == "TRUE")
			{
				MusicOn = true;
			}
			else
			{
				MusicOn = false;
			}
			setMusic(MusicOn);
		}
		else
		{
			PlayerPrefs.SetString("MUSIC", "TRUE");
		}
		
		// Recording defaults to off: a missing key is stored as 0 and the off sprite is shown.
		if (PlayerPrefs.HasKey("EVERYPLAY_USER_ENABLED")) {
			if (PlayerPrefs.GetInt("EVERYPLAY_USER_ENABLED") == 1) {
				RecordingOn = true;
			} else {
				RecordingOn = false;
			}
			setRecording(RecordingOn);
		} else {
			PlayerPrefs.SetInt("EVERYPLAY_USER_ENABLED",0);
			RecordingOn = false;
			setRecording(RecordingOn);
		}
		
		
		// When EveryplayController reports the device as not enabled, the recording label and
		// sprite are faded out and the button is deactivated. On Android and iPhone, the label and
		// sprite objects are also deactivated.
		if (EveryplayController.Instance.checkDeviceEnabled() == false) {
			recordingLabel.alpha = 0;
			RecordingOff.alpha = 0;
			NGUITools.SetActive(RecordingButton.gameObject,false);
		}
		// disable on unsupported mobile devices
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (EveryplayController.Instance.checkDeviceEnabled() == false) {
				NGUITools.SetActive(recordingLabel.gameObject,false);
				NGUITools.SetActive(RecordingButton.gameObject,false);
				NGUITools.SetActive(RecordingOff.gameObject,false);
			}
		}
		
		// Both the older names (HIGH, LOW) and the newer NEW_* names map to levels 1 to 3; the
		// older names have no medium level.
		if (PlayerPrefs.HasKey("QUALITY"))
		{
			if (PlayerPrefs.GetString("QUALITY") == "HIGH")
			{
				quality = 3;
				
				currentQuality = 3;
			}
			else if (PlayerPrefs.GetString("QUALITY") == "LOW")
			{
				quality = 1;
				
				currentQuality = 1;
			}
			else if (PlayerPrefs.GetString("QUALITY") == "NEW_LOW")
			{
				quality = 1;
				currentQuality = 1;
			}
			else if (PlayerPrefs.GetString("QUALITY") == "NEW_MEDIUM")
			{
				quality = 2;
				
				currentQuality = 2;
			}
			else if (PlayerPrefs.GetString("QUALITY") == "NEW_HIGH")
			{
				quality = 3;
				
				currentQuality = 3;
			}
		}	
		else {
			
		}
		
		// Runs whether or not QUALITY was found, so the label always shows a level.
		setQuality(quality);
	}
	
	
	
	void setSound(bool on)
	{
		if (on == true)
		{
			SoundOff.alpha = 0;
		}
		else
		{
			SoundOff.alpha = 1;
		}
	}
	
	void setRecording(bool on) {
		if (on == true)
		{
			RecordingOff.alpha = 0;
		}
		else
		{
			RecordingOff.alpha = 1;
		}
	}
	
	void setMusic(bool on)
	{
		if (on == true)
		{
			AudioOff.alpha = 0;
		}
		else
		{
			AudioOff.alpha = 1;
		}
	}
	
	
	/// <summary>
	/// Updates only the label; a value outside 1 to 3 leaves it unchanged and prints a message.
	/// </summary>
	void setQuality(int quality) {
		if (quality == 1)
		{
			QualityLabel.text = QUALITY_LOW;
		}
		else if (quality == 2)
		{
			QualityLabel.text = QUALITY_MEDIUM;
		}
		else if (quality == 3)
		{
			QualityLabel.text = QUALITY_HIGH;
		}
		else {
			print ("Error, Quality != 1 / 2 / 3");
		}
	}
	
	void Quality() {
		
		// Cycles 1 → 2 → 3 → 1: from 3 the value becomes 4, which wraps to 1.
		quality ++;
	
		if (quality > 3)
		{
			quality = 1;
		}
		setQuality(quality);
	}

	public void Music() {
		MusicOn = ! MusicOn;
		setMusic(MusicOn);
	}
	
	public void Sound() {
		SoundOn = ! SoundOn;
		setSound(SoundOn);
	}
	
	public void Recording() {
		RecordingOn = ! RecordingOn;
		setRecording(RecordingOn);
	}

	// popup dialog pop ins
	public void PopupNo() {
		// Reverts quality to the stored level. If QUALITY is missing, quality keeps the changed
		// value, so the next backToMenu still differs from currentQuality (1) unless quality is 1.
		if (PlayerPrefs.HasKey("QUALITY"))
		{
			if (PlayerPrefs.GetString("QUALITY") == "HIGH")
			{
				quality = 3;
				print ("ERROR STARE USTAWIENIA");
			}
			else if (PlayerPrefs.GetString("QUALITY") == "LOW")
			{
				quality = 1;
				print ("ERROR STARE USTAWIENIA");
			}
			else if (PlayerPrefs.GetString("QUALITY") == "NEW_LOW")
			{
				quality = 1;
			}
			else if (PlayerPrefs.GetString("QUALITY") == "NEW_MEDIUM")
			{
				quality = 2;
			}
			else if (PlayerPrefs.GetString("QUALITY") == "NEW_HIGH")
			{
				quality = 3;
			}
		}
		else 
		{
			print ("ERROR BRAK USTAWIEN");
		}
		setQuality(quality);
		hidePopup();
	}

	public void PopupYes() {
		applySettings();
		Application.Quit();
	}
	
	void showPopup() {
		// Turning off the colliders of the buttons and of the quality label's parent stops clicks
		// on the screen behind the popup while it is open; hidePopup turns them back on.
		SoundButton.collider.enabled = false;
		MusicButton.collider.enabled = false;
		RecordingButton.collider.enabled = false;
		QualityLabel.transform.parent.collider.enabled = false;
		
		PopupButtonYes.enabled = true;
		PopupButtonNo.enabled = true;	
		
		// Each opening restarts the TweenAlpha from the beginning as a fade from 0 to 1; hidePopup
		// runs the reverse fade.
		Popup.ResetToBeginning();
		Popup.from = 0;
		Popup.to = 1;
		Popup.Play();
	}
	
	void hidePopup() {
		SoundButton.collider.enabled = true;
		MusicButton.collider.enabled = true;
		RecordingButton.collider.enabled = true;
		QualityLabel.transform.parent.collider.enabled = true;
		
		PopupButtonYes.enabled = false;
		PopupButtonNo.enabled = false;	
			
		Popup.ResetToBeginning();
		Popup.from = 1;
		Popup.to = 0;
		Popup.Play();
	}
	
	void applySettings() {
		// Any level other than 2 or 3 is stored as NEW_LOW.
		if (quality == 3)
		{
			PlayerPrefs.SetString("QUALITY","NEW_HIGH");  
		}
		else if (quality == 2)
		{
			PlayerPrefs.SetString("QUALITY","NEW_MEDIUM");
		}
		else
		{
			PlayerPrefs.SetString("QUALITY","NEW_LOW"); 
		}
	}
	
	public void backToMenu()
	{
		if (SoundOn == true)
		{
			PlayerPrefs.SetString("SOUND","TRUE");
		}
		else
		{
			PlayerPrefs.SetString("SOUND","FALSE");
		}
		
		if (MusicOn == true)
		{
			PlayerPrefs.SetString("MUSIC","TRUE");
		}
		else
		{
			PlayerPrefs.SetString("MUSIC","FALSE");
		}
		
		if (RecordingOn == true) {
			PlayerPrefs.SetInt("EVERYPLAY_USER_ENABLED",1);
		} else {
			PlayerPrefs.SetInt("EVERYPLAY_USER_ENABLED",0);
		}
		
		
		// Sound, music and recording are saved above before this check, so declining the popup
		// does not undo them.
		if (currentQuality != quality)
		{
			showPopup();
		}
		else {
			Application.LoadLevel("SplashScreen");
		}
	}
}
