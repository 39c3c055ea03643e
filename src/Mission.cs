/*
 * Each entry in missionObjects holds a per-name quota. addObject and addPoints raise currentQuota
 * and both end in updateProgress, which rewrites ProgressLabel and decides passed. init must run
 * first, because it sets the labels, sounds and keys that the other methods use. The first update
 * that finds every quota met plays the pass sound, credits MONEY and increments the level's PASSED
 * counter. After that, passed short-circuits every later call.
 */
using UnityEngine;

/// <summary>
/// One level mission: counts collected objects or points against quotas, pays gold once and saves
/// the pass under levelKey plus the name as set, before it is localized.
/// </summary>
[System.Serializable]
public class Mission
{

    public string missionName = "mission";
    public MissionObject[] missionObjects;
    public bool passed;
    /// <summary>
    /// Scratch flag that updateProgress rebuilds on each call; it becomes passed only at the end.
    /// </summary>
    private bool tempPassed;
	
	private static string PASSED_SPRITE = "tick_small";
	
	public UILabel ProgressLabel;
	public UISprite Completed;
	private string progressString;
	
	/// <summary>
	/// Set by addObject when any entry matched the name, so that ReturnPoints is returned instead
	/// of true.
	/// </summary>
	private bool missionContainsObject;
	
	private UILabel MissionInfoText;

    /// <summary>
    /// What addObject returns for a name that belongs to this mission; other names and passed
    /// missions return true.
    /// </summary>
    public bool ReturnPoints = true;

    /// <summary>
    /// True shows one summed current / total label, false shows a part for each entry.
    /// </summary>
    public bool singleProgressText = true;
	
	public PointController.pointsCollect pointsType;
	
	public int moneyForMission;
	
	public Transform Collectibles;
	
	private string levelKey;
	private string saveKey;
	
	//[0] == letter found
	//[1] == mission passed
	private AudioClip[] mission_sounds;

	public void init(UILabel MissionInfoText, string levelKey, AudioClip[] sounds)
	{
		this.MissionInfoText = MissionInfoText;
		this.mission_sounds = sounds;
		this.levelKey = levelKey;
		
		// The save key takes the name before it is localized, so a pass outlives a change of
		// language.
		saveKey = levelKey + missionName;
		missionName = Localization.Get (missionName);
		
		if (PlayerPrefs.HasKey("GOLD_MULTI")){
			// The multiplier is clamped to 1 to 3, so a reward of 50 pays 50, 100 or 150. Without
			// the key it is stored as 1 and the reward stays as set.
			int goldMulti = PlayerPrefs.GetInt("GOLD_MULTI");
			
			if (goldMulti < 1)
				goldMulti = 1;
			else if (goldMulti > 3)
				goldMulti = 3;

			// moneyForMission is scaled in place, so a second init call would multiply it again.
			moneyForMission *= goldMulti;
		}
		else PlayerPrefs.SetInt("GOLD_MULTI", 1);
		
		// Only the stored value PASSED restores a pass; it also destroys the Collectibles object,
		// if one is set.
		if (PlayerPrefs.HasKey(saveKey))
		   {
			if (PlayerPrefs.GetString(saveKey) == "PASSED")
				{
					passed = true;
					Completed.spriteName = PASSED_SPRITE;
					ProgressLabel.text = string.Empty;
					
		  			if (Collectibles != null)
					Object.Destroy(Collectibles.gameObject);
				}
				
			else Debug.Log ("Misja [" + missionName + "] bledna wartosc : " + PlayerPrefs.GetString(saveKey));
			}
			
			else Debug.Log ("Misja [" + missionName + "] nie zapisana do PP");
		   
		
		// For a restored pass this only clears the label, because passed is already true.
		updateProgress();
	}


    public bool addObject(string objectName, PointController.pointsCollect type)
    {
		if (passed)
			{			
				Completed.spriteName = PASSED_SPRITE;
            	return true;
			}
		
		missionContainsObject = false;
		
        // A name counts only when the mission accepts ALL types or exactly this type. Every entry
        // with that name gains one, so duplicate names each count.
        if (pointsType == PointController.pointsCollect.ALL || pointsType == type)
        {
            for (int i = 0; i < missionObjects.Length; i++)
            {

                if (missionObjects[i].ObjectName == objectName)
                {
                    tempPassed = true;
                    missionObjects[i].currentQuota = missionObjects[i].currentQuota + 1;

                    missionContainsObject = true;

                    // Messages appear only up to the quota. With QuotaToPass 3 the text reads 1 of
                    // 3, 2 of 3 and 3 of 3; a fourth find is counted but shows nothing.
                    if (missionObjects[i].currentQuota <= missionObjects[i].QuotaToPass)
                    {
						// Only finds with a quota above 1 play mission_sounds[0]; a single-quota
						// find gets text but no sound.
						if (missionObjects[i].QuotaToPass > 1)
						{
							MissionInfoText.text = missionObjects[i].currentQuota + " of " + missionObjects[i].QuotaToPass + " " + missionObjects[i].ObjectName + "s";
							PointController.GetInstance().mainText.text = "";
							
							Debug.Log("play sound " + mission_sounds[0].name);
							NGUITools.PlaySound(mission_sounds[0]);
						}
						else 
						{
							MissionInfoText.text = missionObjects[i].ObjectName + " found!";
							PointController.GetInstance().mainText.text = "";
						}
                    }
                }
            }
        }

        updateProgress();

        if (missionContainsObject)
            return ReturnPoints;

        return true;
    }


    public void addPoints(int points, PointController.pointsCollect type)
    {
        // Every entry receives the same points when the type matches. For example, 20 points
        // against quotas 50 and 100 raise both counts to 20.
        for (int i = 0; i < missionObjects.Length; i++)
        {
			if (pointsType == PointController.pointsCollect.ALL)
		            missionObjects[i].currentQuota = missionObjects[i].currentQuota + points;
			
			else if (pointsType == type)
				missionObjects[i].currentQuota = missionObjects[i].currentQuota + points;
        }
		
        updateProgress();
    }
	
	public void updateProgress()
	{
		if (passed)
			{
				ProgressLabel.text = "";
				return;
			}
		
		int currentValueTemp, maxValueTemp;
		
		tempPassed = true;
		
		if (!singleProgressText) // mission with more than one variable
			   {
				// The first entry alone picks custom text mode: if its returnedTextPassed is
				// empty, every entry is shown as name: current / quota instead.
				bool misision_changed_texts_for_each_var_returned = true;
				   
				if (missionObjects[0].returnedTextPassed.Length <= 0)
				misision_changed_texts_for_each_var_returned = false;
				   
				progressString = "";
				
	   			for (int i = 0; i < missionObjects.Length; i++)
				   {
					   if (misision_changed_texts_for_each_var_returned)
					   {
						   if (missionObjects[i].currentQuota < missionObjects[i].QuotaToPass)
						   	{
							      progressString =  progressString + missionObjects[i].returnedTextFailed;
								tempPassed = false;
							}
							
						   else
							progressString += missionObjects[i].returnedTextPassed;
					   }
					   else
					   {
						   currentValueTemp = missionObjects[i].currentQuota;
						   maxValueTemp = missionObjects[i].QuotaToPass;
						   
						   // The shown count is capped at the quota, while the pass test uses the
						   // raw value.
						   if (currentValueTemp > maxValueTemp)
							   currentValueTemp = maxValueTemp;
						   
					       progressString = progressString + missionObjects[i].ObjectName + ": " + currentValueTemp + " / " + maxValueTemp + "   ";

					       if (missionObjects[i].currentQuota < missionObjects[i].QuotaToPass)
					           tempPassed = false;
					   }
				   }  
				
					ProgressLabel.text = progressString;
			   }
			
			else // one variable
				{
					// The single line sums all quotas. For example, quotas 3 and 4 with counts 1
					// and 6 show 7 / 7, yet the mission stays open because every entry must reach
					// its own quota.
					int maxValue = 0, currentValue = 0;
						for (int i = 0; i < missionObjects.Length; i++)
				   		{
							maxValue += missionObjects[i].QuotaToPass;
							currentValue += missionObjects[i].currentQuota;
							
							if (missionObjects[i].currentQuota < missionObjects[i].QuotaToPass)
							tempPassed = false;
				   		}
							if (currentValue > maxValue)
							currentValue = maxValue;
							
							ProgressLabel.text = currentValue.ToString() + " / " + maxValue.ToString();
				}
			
			// In single-line mode an empty missionObjects array leaves tempPassed true, so the
			// mission passes at once.
			passed = tempPassed;
			
			if (passed)
			{
				NGUITools.PlaySound(mission_sounds[1]);
				Completed.spriteName = PASSED_SPRITE;
	            MissionInfoText.text = missionName + " passed!";
			
				// init reads this key to restore the pass in a later run.
				PlayerPrefs.SetString(saveKey, "PASSED"); //save name.
					
				//change money
				int tempGold = PlayerPrefs.GetInt("MONEY");
				tempGold = tempGold + moneyForMission;
				PlayerPrefs.SetInt ("MONEY", tempGold);
				
				PointController.GetInstance().SetCurrentGold(0, tempGold);
					
				//move success to level
				PlayerPrefs.SetInt(levelKey + "PASSED", PlayerPrefs.GetInt(levelKey + "PASSED") + 1);
			}
	}
	
	public void deleteProgress()
	{
		// Removes only this mission's saved pass; MONEY and the level's PASSED counter keep what
		// was added.
		PlayerPrefs.DeleteKey(saveKey);
	}

}
