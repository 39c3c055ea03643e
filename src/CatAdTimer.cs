/*
 * Lazily created singleton that survives scene loads and holds the earliest Time.time at which the
 * ad may show.
 */
using UnityEngine;

public class CatAdTimer : MonoBehaviour {

	private static CatAdTimer instance;
	public float nextShowTime;
	
	
	public void saveNextTime(float showInTime){
		this.nextShowTime=Time.time+showInTime;
	}
	
	public bool canShow(){
		if(Time.time>nextShowTime){
			return true;
		}else{
			return false;}
	}

	
	public static CatAdTimer Instance
	{
		get
		{

			if(instance==null){
				GameObject temp = new GameObject("CatAdTimer");
				instance = temp.AddComponent<CatAdTimer>();
				DontDestroyOnLoad(temp);
				
				// On the first launch the first show waits 2 seconds. On later launches, -1 lets
				// canShow pass at once, since Time.time is never negative. Time.time restarts each
				// run, so the cooldown is not carried over between sessions.
				if(PlayerPrefs.GetInt(CatAd.CAT_AD_LAUNCHED,0)>0){
					//not first launch
					instance.nextShowTime=-1;
				}else{
					//firstLaunch
					PlayerPrefs.SetInt(CatAd.CAT_AD_LAUNCHED,1);
					instance.nextShowTime=Time.time+2f;
				}
			}

			return instance;
		}
	}
    
}
