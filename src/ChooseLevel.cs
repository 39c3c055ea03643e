/*
 * Drives the level-select screen. Start reads PlayerPrefs to choose free or full mode, sums goal
 * counts into progress and shows stored records. The touchLevel handlers send a tap either to the
 * buy-full popup or, through animateMainPanel and startLevel, to the mode popup that showPopup
 * builds. From that popup, freeMode or misssionMode store the chosen MODE, fade in the loading
 * panel and load the scene for currentLevel after one second. The fields started, lockedMode,
 * unlockAll, progress and currentLevel are set by one handler and read by later ones, and popups
 * are hidden by moving them to y 3000 and shown by moving them to the origin.
 */
using UnityEngine;
using System.Collections;

public class ChooseLevel: MonoBehaviour {
	
	/// <summary>
	/// Zero-based index of the selected level (0 to 3); startLevel, showPopup and loadLevel all
	/// branch on it.
	/// </summary>
	private int currentLevel;
	public TweenAlpha MainPanelTween;
	public TweenAlpha LoadingPanelTween;
	public UILabel ChooseModeLabel;
	/// <summary>
	/// Set when a level is tapped and cleared by the close handlers; while true, the level handlers
	/// that start a level return early and backButton does nothing.
	/// </summary>
	bool started;
	public UILabel UnlockRequirements;
	public GameObject BuyFull;
	public UILabel Progress;
	public TweenAlpha Popup;
	public Transform PopupBuyFull;
	public Collider PopupButtonMission;
	public Collider PopupButtonFreePlay;
	public Transform NoCashPopup;
	public Transform BuyGemsPopup;
	public Transform LockedMission;
	public Transform LockedFreeplay;
	public AudioClip errorSound;
	public AudioClip cashSound;
	/// <summary>
	/// Sum of the four L*_PASSED counts; showPopup compares it with 12 and 18 to lock levels at
	/// indices 2 and 3.
	/// </summary>
	int progress;
	public AudioClip LockedSound;
	public Collider level1Button;
	public Collider level2Button;
	public Collider level3Button;
	public Collider level4Button;
	public Collider ClosePopup;
	public EasyButton BackButton;
	/// <summary>
	/// True once UNLOCK_ALL_LEVELS is 1 or unlockAllLevels succeeds; it bypasses the progress
	/// checks in showPopup.
	/// </summary>
	bool unlockAll;
	/// <summary>
	/// Set by showPopup for the current level; misssionMode refuses to load while it is true, and
	/// freeMode refuses only when currentLevel is also 3.
	/// </summary>
	bool lockedMode;
	public UILabel UnlockLevelsPrice;
	public Transform FreeLocksButtons;
	public UITexture Level2Texture;
	public UITexture Level3Texture;
	public UITexture Level4Texture;
	public GameObject BuyGemsPanel;
	public Transform RecordFrameLevel1;
	public Transform RecordFrameLevel2;
	public Transform RecordFrameLevel3;
	public Transform RecordFrameLevel4;
	UILabel RecordLevel1;
	UILabel RecordLevel2;
	UILabel RecordLevel3;
	UILabel RecordLevel4;
	public	UIPanel level4LockedPanel;
	
	private string Level1_NAME = "GoatMap";
	private string Level2_NAME = "level2";
	private string Level3_NAME = "level3";
	/// <summary>
	/// Starts true and is cleared only in Start, when FREE_VERSION is stored and is not "TRUE"; if
	/// the key is missing the screen stays in free mode.
	/// </summary>
	private bool freeVersion = true;
	
	void Start (){
		
		GooglePurchases.init(BuyGemsPanel);
		GooglePurchases.setTarget(BuyGemsPanel);
		
		started = false;
		unlockAll = false;
		// Restores normal time so the one-second WaitForSeconds in freeMode and misssionMode is
		// not stretched or stalled if an earlier scene changed the time scale.
		Time.timeScale = 1f;
		currentLevel = 0;
		
		if(PlayerPrefs.HasKey("FREE_VERSION"))
		{
			// Free mode forces level 0, places the lock buttons at their parent's origin and
			// darkens the three locked level thumbnails.
			if(PlayerPrefs.GetString("FREE_VERSION") == "TRUE")
			{
				currentLevel = 0;
				freeVersion = true;
				PlayerPrefs.SetInt("LAST_LEVEL", 0);
				FreeLocksButtons.localPosition = Vector3.zero;
				Level2Texture.color = Color.black;
				Level3Texture.color = Color.black;
				Level4Texture.color = Color.black;
			}
			else
			{
				BuyFull.SetActive(false);
				freeVersion = false;
				
				if(PlayerPrefs.HasKey("LAST_LEVEL"))
				{
					int Last_level = PlayerPrefs.GetInt("LAST_LEVEL");
					// Only stored values 0 to 3 are copied; any other value leaves currentLevel at
					// 0.
					switch(Last_level)
					{
						case 0:
							currentLevel= 0;
						break;
						
						case 1:
							currentLevel= 1;
						break;
						
						case 2:
							currentLevel= 2;
						break;
						
						case 3:
							currentLevel= 3;
						break;
					}
					
				}
				else
				{
					currentLevel= 0;
					PlayerPrefs.SetInt("LAST_LEVEL", 0);
				}
			}
		}
		else
		{
			// With no FREE_VERSION key, freeVersion keeps its default of true, but the free-mode
			// visuals above are not applied.
			print("Error, NO KEY");
		}
		
		// The mode popup's buttons stay disabled until showPopup enables them.
		PopupButtonMission.enabled = false;
		PopupButtonFreePlay.enabled = false;
		
		string Level1 = "L0_PASSED";
		string Level2 = "L1_PASSED";
		string Level3 = "L2_PASSED";
		string Level4 = "L3_PASSED";
		
		UnlockLevelsPrice.text = "" + 30;
		progress = 0;
		
		// On the Windows player progress is fixed at 36, which clears both unlock thresholds (12
		// and 18) in showPopup; elsewhere it is summed from PlayerPrefs.
		if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			progress = 36;
		}
		else
		{
			// Each missing key is created as 0. For example, stored values 5, 4, 3 and 0 give
			// progress 12, enough to open index 2 but not index 3.
			if(PlayerPrefs.HasKey(Level1))
			{
				progress = progress + PlayerPrefs.GetInt(Level1);
				print(Level1 + " Progress: " + PlayerPrefs.GetInt(Level1));
			}
			else
			{
				PlayerPrefs.SetInt(Level1, 0);
			}
			
			if(PlayerPrefs.HasKey(Level2))
			{
				progress = progress + PlayerPrefs.GetInt(Level2);
				print(Level2 + " Progress: " + PlayerPrefs.GetInt(Level2));
			}
			else
			{
				PlayerPrefs.SetInt(Level2, 0);
			}
			
			if(PlayerPrefs.HasKey(Level3))
			{
				progress = progress + PlayerPrefs.GetInt(Level3);
				print(Level3 + " Progress: " + PlayerPrefs.GetInt(Level3));
			}
			else
			{
				PlayerPrefs.SetInt(Level3, 0);
			}
			
			if(PlayerPrefs.HasKey(Level4))
			{
				progress = progress + PlayerPrefs.GetInt(Level4);
				print(Level4 + " Progress: " + PlayerPrefs.GetInt(Level4));
			}
			else
			{
				PlayerPrefs.SetInt(Level4, 0);
			}
		}
		
		if(PlayerPrefs.HasKey("UNLOCK_ALL_LEVELS") && PlayerPrefs.GetInt("UNLOCK_ALL_LEVELS") == 1)
		{
				unlockAll = true;
		}
		
		// The full version shows goals as a fraction of 48, and the free version shows a fixed
		// label instead.
		if(!freeVersion)
		{
			Progress.text = "Goals: " + progress + "/48";
		}
		else
		{
			Progress.text = "Full Version";
		}
		
		// GetComponentInChildren returns the first UILabel found on the frame or below it.
		RecordLevel1 = RecordFrameLevel1.GetComponentInChildren<UILabel>();
		RecordLevel2 = RecordFrameLevel2.GetComponentInChildren<UILabel>();
		RecordLevel3 = RecordFrameLevel3.GetComponentInChildren<UILabel>();
		RecordLevel4 = RecordFrameLevel4.GetComponentInChildren<UILabel>();
		
		// A level with no stored record has its frame moved to y 3000 to hide it; otherwise its
		// label shows the localized prefix and the record.
		if(PlayerPrefs.HasKey("RECORD_LEVEL_1"))
		{
			RecordLevel1.text = Localization.Get("record ") + " " + PlayerPrefs.GetInt("RECORD_LEVEL_1");
		}
		else
		{
			RecordFrameLevel1.position = new Vector3(0, 3000, 0);
		}
		
		if(PlayerPrefs.HasKey("RECORD_LEVEL_2"))
		{
			RecordLevel2.text = Localization.Get("record ") + " " + PlayerPrefs.GetInt("RECORD_LEVEL_2");
		}
		else
		{
			RecordFrameLevel2.position = new Vector3(0, 3000, 0);
		}
		
		if(PlayerPrefs.HasKey("RECORD_LEVEL_3"))
		{
			RecordLevel3.text = Localization.Get("record ") + " " + PlayerPrefs.GetInt("RECORD_LEVEL_3");
		}
		else
		{
			RecordFrameLevel3.position = new Vector3(0, 3000, 0);
		}
		
		if(PlayerPrefs.HasKey("RECORD_LEVEL_4"))
		{
			RecordLevel4.text = Localization.Get("record ") + " " + PlayerPrefs.GetInt("RECORD_LEVEL_4");
		}
		else
		{
			RecordFrameLevel4.position = new Vector3(0, 3000, 0);
		}
	}
	
	
	/// <summary>
	/// Level 1 is open in both versions; it fades the main panel and opens the mode popup unless a
	/// selection is already in progress.
	/// </summary>
	public void touchLevel1(){
		if(started) return;
		currentLevel = 0;
		animateMainPanel();		
	}
	
	/// <summary>
	/// In the free version this shows the buy-full popup with an error sound, whatever the value of
	/// started; in the full version it selects index 1 the same way touchLevel1 selects 0.
	/// </summary>
	public void touchLevel2(){
		
		if(freeVersion)
		{
			showBuyFullPopup();
			
			NGUITools.PlaySound(errorSound);		
		}
		else
		{
			if(started) return;
			currentLevel = 1;
			animateMainPanel();		
		}
		
	}
	
	/// <summary>
	/// Same flow as touchLevel2, for index 2.
	/// </summary>
	public void touchLevel3(){
		if(freeVersion)
		{
			showBuyFullPopup();
			NGUITools.PlaySound(errorSound);		
		}
		else
		{
			if(started) return;
			currentLevel = 2;
			animateMainPanel();
		}
	}
	
	/// <summary>
	/// Same flow as touchLevel2, for index 3.
	/// </summary>
	public void touchLevel4(){
		if(freeVersion)
		{
			showBuyFullPopup();
			NGUITools.PlaySound(errorSound);
			
		}
		else
		{
			if(started) return;
			currentLevel = 3;
			animateMainPanel();
		}
	}
	
	/// <summary>
	/// Opens the store page for the running mobile platform and only prints on any other platform;
	/// the error sound plays in every case.
	/// </summary>
	public void buyFull()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/goat-rampage/idAPP_STORE_ID");
		} 
		else if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=ANDROID_PACKAGE_NAME");
		}
		else
		{
			print("BuyFull");
		}
		NGUITools.PlaySound(errorSound);
	}
	
	/// <summary>
	/// Saves index 3 as LAST_LEVEL, blocks level and back input, fades the main panel out and moves
	/// the level-4 locked panel to the origin; closeLevel4Popup undoes all of this except the saved
	/// index.
	/// </summary>
	private void showLevel4Popup()
	{
		print("show level 4 locked");
		PlayerPrefs.SetInt("LAST_LEVEL", 3);
		
		level1Button.enabled = false;
		level2Button.enabled = false;
		level3Button.enabled = false;
		level4Button.enabled = false;
		// BackButton has its own enable flag as well as the component's enabled flag, and every
		// toggle in this class sets both.
		BackButton.enable = false;
		BackButton.enabled = false;
		
		MainPanelTween.ResetToBeginning();
		MainPanelTween.from = 1;
		MainPanelTween.to = 0;
		MainPanelTween.duration = 0.3f;
		MainPanelTween.Play(true);
		
		level4LockedPanel.alpha = 1;
		
		level4LockedPanel.transform.position = new Vector3(0,0,0);
		
	}
	
	/// <summary>
	/// Marks a selection as started and fades the main panel from 1 to 0 over 0.3 seconds, then
	/// builds the mode popup through startLevel without waiting for the fade.
	/// </summary>
	private void animateMainPanel()
	{
		started = true;
		
		MainPanelTween.ResetToBeginning();
		MainPanelTween.from = 1;
		MainPanelTween.to = 0;
		MainPanelTween.duration = 0.3f;
		MainPanelTween.Play(true);
		
		startLevel();
	}
	
	/// <summary>
	/// Fades the mode popup out and disables its buttons so no second mode can be chosen during the
	/// load, then fades the loading panel in over 0.6 seconds.
	/// </summary>
	private void animateLoadingPanel()
	{
		Popup.ResetToBeginning();
		Popup.from = 1;
		Popup.to = 0;
		Popup.Play();
		PopupButtonMission.enabled = false;
		PopupButtonFreePlay.enabled = false;
		
		LoadingPanelTween.ResetToBeginning();
		LoadingPanelTween.from = 0;
		LoadingPanelTween.to = 1;
		LoadingPanelTween.duration = 0.6f;
		LoadingPanelTween.Play(true);
	}
	
	
	
	/// <summary>
	/// Saves currentLevel as LAST_LEVEL and opens the mode popup; in the free version indices 1 to
	/// 3 do nothing here, so only level 1 reaches the popup.
	/// </summary>
	public void startLevel(){
		switch(currentLevel){
			case 0:
				PlayerPrefs.SetInt("LAST_LEVEL", 0);
				showPopup();
				break;
			case 1:
				if(!freeVersion)
				{
					PlayerPrefs.SetInt("LAST_LEVEL", 1);
					showPopup();
				}
				break;
			case 2:
				if(!freeVersion)
				{
					PlayerPrefs.SetInt("LAST_LEVEL", 2);
					showPopup();
				}
				break;
			case 3:
				if(!freeVersion)
				{
					PlayerPrefs.SetInt("LAST_LEVEL", 3);
					showPopup();
				}
				break;
			
		}
	}
	
	public void backButton()
	{
		if(!started)
		{
			// Returns to the menu scene only when no level selection is open.
			Application.LoadLevel("menu");
		}
	}
	
	/// <summary>
	/// Moves the buy-full popup to the origin, blocks all level and back input and hides the free
	/// lock buttons; closeBuyFullPopup reverses each of these steps.
	/// </summary>
	public void showBuyFullPopup()
	{
		PopupBuyFull.position = Vector3.zero;
		level1Button.enabled = false;
		level2Button.enabled = false;
		level3Button.enabled = false;
		level4Button.enabled = false;
		BackButton.enable = false;
		BackButton.enabled = false;
		FreeLocksButtons.gameObject.SetActive(false);
	}
	
	public void closeBuyFullPopup()
	{
		level1Button.enabled = true;
		level2Button.enabled = true;
		level3Button.enabled = true;
		level4Button.enabled = true;
		BackButton.enable = true;
		BackButton.enabled = true;
		PopupBuyFull.position = new Vector3(0, 3000, 0);
		FreeLocksButtons.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Builds the mode popup for currentLevel. Index 2 needs 12 goals and index 3 needs 18 unless
	/// unlockAll is set; a shortfall sets lockedMode, writes the remaining count and shows the lock
	/// overlay. For example, progress 10 on index 2 reads 2 more goals. Index 3 also locks free
	/// play, and other indices are never locked.
	/// </summary>
	private void showPopup()
	{
		ClosePopup.enabled = true;
		level1Button.enabled = false;
		level2Button.enabled = false;
		level3Button.enabled = false;
		level4Button.enabled = false;
		BackButton.enable = false;
		BackButton.enabled = false;
		
		lockedMode = false;
		
		int unlockLevelPrice = 0;
		
		// The free-play lock starts hidden and is shown only for a locked index 3.
		LockedFreeplay.localPosition = new Vector3(0, 3000, 0);
		
		ChooseModeLabel.text = Localization.Get("choose_mode ");
		
		if(currentLevel == 2)
		{
			if(progress >= 12 || unlockAll)
			{
				lockedMode = false;
				
				unlockLevelPrice = 12 - progress;
				
				LockedMission.localPosition = new Vector3(0, 3000, 0);
			}
			else
			{
					
				lockedMode = true;
				
				UnlockRequirements.text = Localization.Get("complete ") + " " + (12-progress) + " "  + Localization.Get("more_goals ");
				LockedMission.localPosition = Vector3.zero;
			}
			
		}
		else if(currentLevel == 3)
		{
			ChooseModeLabel.text = Localization.Get("slender_map ");
			
			if(progress >= 18 || unlockAll)
			{
				lockedMode = false;
				LockedMission.localPosition = new Vector3(0, 3000, 0);
			}
			else
			{
				lockedMode = true;
				
				UnlockRequirements.text = Localization.Get("complete ") + " " +(18-progress) + " "  + Localization.Get("more_goals ");
				LockedMission.localPosition = Vector3.zero;
				LockedFreeplay.localPosition = Vector3.zero;
			}
		}
		else
		{
			LockedMission.localPosition = new Vector3(0, 3000, 0);
			
			lockedMode = false;
		}
		
		// The lock buttons stay hidden while the popup is open; closePopup shows them again in the
		// free version.
		if(freeVersion)
		{
			FreeLocksButtons.gameObject.SetActive(false);
		}
		
		
		PopupButtonFreePlay.enabled = true;
		PopupButtonMission.enabled = true;	
		
		
		Popup.ResetToBeginning();
		Popup.from = 0;
		Popup.to = 1;
		Popup.Play();
		
	}
	
	/// <summary>
	/// Coroutine behind the free-play button. It refuses with an error sound only for a locked
	/// index 3, because index 2 allows free play even when its missions are locked; otherwise it
	/// stores MODE FREE, fades to loading and loads after one second.
	/// </summary>
	public IEnumerator freeMode()
	{
		
		if(currentLevel == 3 && lockedMode){
			NGUITools.PlaySound(errorSound);
		}
		else
		{
			PlayerPrefs.SetString("MODE", "FREE");
			animateLoadingPanel();
			yield return new WaitForSeconds(1);
			loadLevel(currentLevel);
		}
	}
	
	/// <summary>
	/// Refuses any locked level; otherwise it stores MODE MISSION and loads the same way as
	/// freeMode.
	/// </summary>
	public IEnumerator misssionMode()
	{
		if(lockedMode){
			NGUITools.PlaySound(errorSound);
		}else{
			PlayerPrefs.SetString("MODE", "MISSION");
			animateLoadingPanel();
			yield return new WaitForSeconds(1);
			loadLevel(currentLevel);
		}
	}
	
	/// <summary>
	/// Switches on currentLevel, which is the value callers pass as level. Index 0 loads a separate
	/// free scene in the free version, and values outside 0 to 3 load nothing.
	/// </summary>
	private void loadLevel(int level){
		switch(currentLevel){
			case 0:
			
				if(freeVersion)
				{
					Application.LoadLevel("GoatMapFree");
				}
				else
				{
					Application.LoadLevel("GoatMap");
				}
				break;
			case 1:
				Application.LoadLevel("level2");
				break;
			case 2:
				Application.LoadLevel("level3");
				break;
			case 3:
				Application.LoadLevel("level4");
				break;
		}
	}
	
	/// <summary>
	/// Cancels the selection: clears started, re-enables input, fades the mode popup out and fades
	/// the main panel back in over 0.3 seconds.
	/// </summary>
	public void closePopup()
	{
		ClosePopup.enabled = false;
		started = false;
		level1Button.enabled = true;
		level2Button.enabled = true;
		level3Button.enabled = true;
		level4Button.enabled = true;
		BackButton.enabled = true;
		BackButton.enable = true;
		Popup.ResetToBeginning();
		Popup.from = 1;
		Popup.to = 0;
		Popup.Play();
		
		MainPanelTween.ResetToBeginning();
		MainPanelTween.from = 0;
		MainPanelTween.to = 1;
		MainPanelTween.duration = 0.3f;
		MainPanelTween.Play(true);
	
		if(freeVersion)
		{
			FreeLocksButtons.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Unlike closePopup, this leaves started unchanged.
	/// </summary>
	public void closeLevel4Popup()
	{
		
		level1Button.enabled = true;
		level2Button.enabled = true;
		level3Button.enabled = true;
		level4Button.enabled = true;
		BackButton.enabled = true;
		BackButton.enable = true;
		
		MainPanelTween.ResetToBeginning();
		MainPanelTween.from = 0;
		MainPanelTween.to = 1;
		MainPanelTween.duration = 0.3f;
		MainPanelTween.Play(true);
		
		level4LockedPanel.transform.position = new Vector3(0,3000,0);
	
	}
	
	/// <summary>
	/// Spends 30 gems, the price shown in UnlockLevelsPrice, to set UNLOCK_ALL_LEVELS, then
	/// rebuilds the popup so the level shows unlocked. For example, 35 gems leaves 5 and unlocks.
	/// With 29 it fades the popup out, clears started and shows the no-cash popup, and input stays
	/// disabled until closeNoCashPopup or closeBuyPanel runs.
	/// </summary>
	public void unlockAllLevels()
	{
		int gems = PlayerPrefs.GetInt("GEMS");
		if(gems - 30 >= 0)
		{
			NGUITools.PlaySound(cashSound);
			PlayerPrefs.SetInt("UNLOCK_ALL_LEVELS", 1);
			PlayerPrefs.SetInt("GEMS", gems - 30);
			unlockAll = true;
			
			level4LockedPanel.transform.position = new Vector3(0,3000,0);
			showPopup();
		}
		else
		{
			ClosePopup.enabled = false;
			started = false;
			
			Popup.ResetToBeginning();
			Popup.from = 1;
			Popup.to = 0;
			Popup.Play();
			
			level4LockedPanel.transform.position = new Vector3(0,3000,0);
			
			NGUITools.PlaySound(errorSound);
			
			NoCashPopup.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Hides the no-cash popup and restores input and the main panel in the same way as closePopup.
	/// </summary>
	public void closeNoCashPopup()
	{
		NoCashPopup.transform.localPosition = new Vector3(0,3000,0);
		ClosePopup.enabled = false;
		started = false;
		
		level1Button.enabled = true;
		level2Button.enabled = true;
		level3Button.enabled = true;
		level4Button.enabled = true;
		BackButton.enabled = true;
		BackButton.enable = true;
	
		MainPanelTween.ResetToBeginning();
		MainPanelTween.from = 0;
		MainPanelTween.to = 1;
		MainPanelTween.duration = 0.3f;
		MainPanelTween.Play(true);
	}
	
	/// <summary>
	/// Swaps the no-cash popup for the gem purchase popup, placed one unit forward of its parent,
	/// and re-enables only the back button.
	/// </summary>
	public void openBuyPanel()
	{
		BackButton.enabled = true;
		BackButton.enable = true;
		NoCashPopup.transform.localPosition = new Vector3(0,3000,0);
		BuyGemsPopup.transform.localPosition = Vector3.forward;
	}
	
	/// <summary>
	/// Hides the gem popup and returns to the level list with all input enabled.
	/// </summary>
	public void closeBuyPanel()
	{	
		BuyGemsPopup.transform.localPosition = new Vector3(0,3000,0);
		ClosePopup.enabled = false;
		started = false;
		
		level1Button.enabled = true;
		level2Button.enabled = true;
		level3Button.enabled = true;
		level4Button.enabled = true;
		BackButton.enabled = true;
		BackButton.enable = true;
		MainPanelTween.ResetToBeginning();
		MainPanelTween.from = 0;
		MainPanelTween.to = 1;
		MainPanelTween.duration = 0.3f;
		MainPanelTween.Play(true);
	}
	
	
}
