/*
 * Runs the mission panel for the current level. Start builds a level key from the saved last
 * level, initialises every mission with the shared info label and sounds, and opens the panel.
 * openMissions switches between a paused panel view and gameplay: the first close starts the
 * mission through PointController, and later closes restart the timer. addObject hands each
 * collected object and its points to the missions. When time runs out, the buy-more-time panel
 * nearly freezes play until closeBuyGemsPanel either resumes it through additionalTimeBought or
 * opens the panel again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MissionObject{
	public string ObjectName;
	public int QuotaToPass;
	public int currentQuota;
	public string returnedTextPassed;
	public string returnedTextFailed;
}

public class MissionController : MonoBehaviour {
	public AudioClip[] sounds;
	public GameObject _panel;
	private EasyButton missionButton;
	public UILabel MissionInfoText;
	public Mission[] pointMissions;
	public Mission[] missions;
	private int missionQuota;
	private bool openedMission;

	private Camera _camera;
	private string lastInfoText;
	private int PassedMissions;
	private bool TimerStarted;
	public GameObject ButtonRestart;
	public GameObject ButtonMainMenu;
	public GameObject ButtonCloseMission;

	public GameObject BuyMoreTime;
	public GameObject BuyMoreGems;
	// Use this for initialization
	void Start () {

		// Every loop over missions uses this cached length, so the missions array must not change
		// size after Start.
		missionQuota = missions.Length;
		_camera = gameObject.GetComponentInChildren<Camera>();
		_camera.enabled = false;

		// For example, a saved LAST_LEVEL of 3 gives the prefix "L3_" and the progress key
		// "L3_PASSED". A missing LAST_LEVEL reads as 0.
		string levelKey = "L" + PlayerPrefs.GetInt("LAST_LEVEL") + "_";
		for(int i=0; i<missionQuota; i++){

			missions[i].init(MissionInfoText, levelKey, sounds);
		}
		for(int i=0; i<pointMissions.Length; i++){
			pointMissions[i].init(MissionInfoText, levelKey, sounds);
		}

		if(PlayerPrefs.HasKey(levelKey+"PASSED")){
			print("Level "+levelKey+" Progress: "+PlayerPrefs.GetInt(levelKey+"PASSED"));
		}else{
			PlayerPrefs.SetInt(levelKey+"PASSED", 0);
		}

		lastInfoText = "";
		missionButton = gameObject.GetComponentInChildren<EasyButton>();

		// Runs clearInfoText every 2 seconds, starting after 2 seconds.
		InvokeRepeating("clearInfoText", 2, 2);

		if(!PlayerPrefs.HasKey("MONEY")){
			PlayerPrefs.SetInt("MONEY", 0);
		}

		openMissions();
	}
	/// <summary>
	/// Text is cleared only when it has not changed since the previous tick, so a message stays on
	/// screen for between 2 and 4 seconds.
	/// </summary>
	private void clearInfoText(){
		if(MissionInfoText.text == lastInfoText){
			MissionInfoText.text = "";
		}else{
			lastInfoText = MissionInfoText.text;
		}
	}
	private bool tempReturnPoints = true;
	/// <summary>
	/// Returns false if any mission's addObject returns false, and true when there are no missions.
	/// Points go to every point mission whatever the result.
	/// </summary>
	public bool addObject(string objectName, int points, PointController.pointsCollect type){

		// This is a field, so it must be reset on every call or one rejection would stick.
		tempReturnPoints = true;
		for(int i=0; i<missionQuota; i++){

			if(!missions[i].addObject(objectName, type))
				tempReturnPoints = false;
		}
		for(int i=0; i<pointMissions.Length; i++){
			
			pointMissions[i].addPoints(points, type);
		}
	
		return tempReturnPoints;
	}
	public void updateProgress(){
		for(int i=0; i<missionQuota; i++){

			missions[i].updateProgress();
		}
	}
	public void openMissions(){
		// openedMission starts false, so the call from Start opens the panel first.
		openedMission = !openedMission;
		if(openedMission){
			NGUITools.SetActive(_panel, true);
			MissionInfoText.text = "";
			PointController.GetInstance().showText("");
			_camera.enabled = true;
			PointController.GetInstance().gamePaused = true;
			PointController.GetInstance().hideVehicleJoystick(true);
			PointController.GetInstance().hideJoystick(true);
			// The timer exists only after the first close has started the mission, so it is
			// stopped only from then on.
			if(TimerStarted){
				PointController.GetInstance().stopTimer();
			}
		}else{
			NGUITools.SetActive(_panel, false);
			NGUITools.SetActive(ButtonRestart, true);
			NGUITools.SetActive(ButtonMainMenu, true);
			_camera.enabled = false;
			PointController.GetInstance().gamePaused = false;
			// Only the first close starts the mission. That close also locks the mission button,
			// which turnMissionButtonOn unlocks 5 seconds later.
			if(!TimerStarted){
				TimerStarted = true;
				PointController.GetInstance().startMission();
				missionButton.isActivated = false;
				StartCoroutine(turnMissionButtonOn());
			}else{
				PointController.GetInstance().startTimer();
			}

			// The on-foot joystick is shown only when hideVehicleJoystick(false) returns false.
			if(!PointController.GetInstance().hideVehicleJoystick(false)){
				PointController.GetInstance().hideJoystick(false);
			}

		}
	}
	IEnumerator turnMissionButtonOn(){
		// WaitForSeconds counts scaled time, so under the near-zero timeScale used below this wait
		// barely moves.
		yield return new WaitForSeconds(5);
		missionButton.isActivated = true;
	}

	public void hideButton(bool hide){
		missionButton.enabled = !hide;
	}
	public void closeBuyGemsPanel(){
		// If tryToBuy succeeds, play resumes. Otherwise timeOver opens the buy-more-time panel
		// again and restarts its counter.
		if(BuyMoreTime.GetComponent<BuyMoreTime>().tryToBuy()){
			additionalTimeBought();
		}else{
			timeOver();
		}
	}

	public void timeOver(){

		openBuyMoreTime();

	}
	private void openBuyMoreTime(){
		EveryplayController.Instance.pauseRecording();
		missionButton.isActivated = false;
		MissionInfoText.text = "";
		PointController.GetInstance().showText("");
		_camera.enabled = true;
		// A near-zero timeScale slows scaled-time gameplay almost to a stop. additionalTimeBought
		// sets it back to 1.
		Time.timeScale = 0.0000001f;
		PointController.GetInstance().hideJoystick(true);
		PointController.GetInstance().hideVehicleJoystick(true);
		NGUITools.SetActive(BuyMoreTime, true);

		BuyMoreTime.GetComponent<BuyMoreTime>().startCounter();

		// The gems panel is moved to y 3000 and turned off. openShop brings it back to the origin.
		BuyMoreGems.transform.localPosition= new Vector3(0, 3000, 0);
		NGUITools.SetActive(BuyMoreGems, false);
		

	}
	public void closeBuyMoreTime(){
		missionButton.isActivated = true;
		NGUITools.SetActive(BuyMoreTime, false);
		
		BuyMoreGems.transform.localPosition= new Vector3(0, 3000, 0);

		PointController.GetInstance().showRecord();
	}
	/// <summary>
	/// Shows the mission panel with its close button hidden and time nearly frozen. Nothing in this
	/// method sets timeScale back.
	/// </summary>
	public void missionOver(){

		AdMobController.Instance.showIntersitial();
		NGUITools.SetActive(_panel, true);
		missionButton.enable = false;
		NGUITools.SetActive(ButtonCloseMission, false);
		MissionInfoText.text = "";
		PointController.GetInstance().showText("");
		_camera.enabled = true;
		Time.timeScale = 0.0000001f;
		PointController.GetInstance().hideJoystick(true);
		PointController.GetInstance().hideVehicleJoystick(true);

	}
	public void turnShopOn(){
		NGUITools.SetActive(BuyMoreGems, true);
		GooglePurchases.init(BuyMoreGems);
	}
	/// <summary>
	/// Turns the shop on, hides the time panel, and puts the gems panel in view at the origin.
	/// </summary>
	public void openShop(){
		turnShopOn();
		NGUITools.SetActive(BuyMoreTime, false);
		BuyMoreGems.transform.localPosition = Vector3.zero;
		GooglePurchases.setTarget(BuyMoreGems);
	}
	/// <summary>
	/// Reverses the pause from openBuyMoreTime: timeScale goes back to 1, both joysticks and the
	/// mission button return, and the gameplay camera resumes its recording.
	/// </summary>
	public void additionalTimeBought(){
		missionButton.isActivated = true;
		PointController.GetInstance().showText("");
		_camera.enabled = false;
		Time.timeScale = 1;
		PointController.GetInstance().hideJoystick(false);
		PointController.GetInstance().hideVehicleJoystick(false);
		NGUITools.SetActive(BuyMoreTime, false);
		NGUITools.SetActive(BuyMoreGems, false);

		EveryplayController.Instance.resumeRecording();
	}
	public void turnCoinsPanel (bool on){
		NGUITools.SetActive(BuyMoreGems, on);
	}
}
