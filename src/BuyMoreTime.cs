/*
 * Offers the player extra play time for gems while a progress bar drains, and reports the outcome
 * to MC. startCounter refills the bar and starts decreaseCounter, which lowers the bar step by
 * step and calls MC.closeBuyMoreTime when it ends. Buying reads and writes the GEMS preference and
 * passes the added time and the new balance to PointController.
 */
using UnityEngine;
using System.Collections;

public class BuyMoreTime : MonoBehaviour {

    private int gems;
	
	private const int ADDITIONAL_TIME_COST = 5;
    private const int ADDITIONAL_TIME = 30;
    private const int COUNTER_TIME = 7;
	
	public UILabel upgradeLabel;
	
	public UIProgressBar ProgressBar;
	
	public MissionController MC;
	
	// Use this for initialization
	void Start () 
	{
		upgradeLabel.text = ADDITIONAL_TIME_COST + "  +" + ADDITIONAL_TIME + "s";
		MC.turnCoinsPanel(true);
		
		MC.turnShopOn();
	}
	
	public void startCounter ()
	{
		ProgressBar.value = 1;
		
		StartCoroutine("decreaseCounter");
	}
	
	IEnumerator decreaseCounter ()
	{
		// Spreads COUNTER_TIME over the bar's steps. For example, with 10 steps each step lasts
		// 0.7 s and removes 0.1 of the bar.
		float stepTime = (float)COUNTER_TIME / ProgressBar.numberOfSteps;
		float stepValue = 1f / ProgressBar.numberOfSteps;
		
		print ("STEP TIME: " + stepTime);
		
		for (int i=0; i < ProgressBar.numberOfSteps; i++)
		   {
		    // Waits on realtimeSinceStartup, so the countdown keeps running even when
		    // Time.timeScale is zero.
		    float currentTime = Time.realtimeSinceStartup + stepTime;
		    
		    while (Time.realtimeSinceStartup < currentTime)
		        yield return 0;    
		 
		 	ProgressBar.value -= stepValue;	        
		        
		    if (ProgressBar.value <= 0)
			    {
				    ProgressBar.value = 0;
				    break;
			    }        

		    }
		
		MC.closeBuyMoreTime();

	}

    public void buyMoreTime()
    {
        gems = PlayerPrefs.GetInt("GEMS");

        if (gems >= ADDITIONAL_TIME_COST)
        {
            PlayerPrefs.SetInt("GEMS", gems - ADDITIONAL_TIME_COST);
            PointController.GetInstance().addAdditionalTime(ADDITIONAL_TIME, gems - ADDITIONAL_TIME_COST);
			
			MC.additionalTimeBought();
        }
        else
        {
			// Stopping the countdown here keeps it from calling MC.closeBuyMoreTime while the shop
			// is open.
			StopCoroutine("decreaseCounter");
			MC.openShop();
        }
    }
	
	public bool tryToBuy()
	{
        gems = PlayerPrefs.GetInt("GEMS");

        if (gems >= ADDITIONAL_TIME_COST)
        {
            PlayerPrefs.SetInt("GEMS", gems - ADDITIONAL_TIME_COST);
            PointController.GetInstance().addAdditionalTime(ADDITIONAL_TIME, gems - ADDITIONAL_TIME_COST);
			
			return true;
        }
        else
        {
			return false;
        }
		
	}
}
