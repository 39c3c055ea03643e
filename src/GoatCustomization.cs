/*
 * Runs the goat customization screen. Start loads the saved color, five upgrade levels, gold and
 * gems from PlayerPrefs, then paints each stat's seven progress sprites. The buy methods spend
 * gold to raise one level at a time and write the new gold and level back at once. Panels are
 * switched by moving them to the origin or off-screen at y 3000, and by toggling the panel
 * recorded in LastPanel. buyPanelOpened blocks main and buy-stuff switches while the gems panel is
 * up. backToMenu saves the hat and color before loading the splash scene.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class GoatCustomization : MonoBehaviour 
{
	public SkinnedMeshRenderer material;
	public AudioClip NotEnoughGold;

	private Color goatColor;
	public ColorPicker colorPicker;

	/// <summary>
	/// Levels count filled progress sprites, from 0 to 7. Life, speed, ram and jump default to 1
	/// when nothing is saved, while gravityGun defaults to 0.
	/// </summary>
	private int life = 1;
	private int speed = 1;
	private int ramPower = 1;
	private int jump = 1;
	private int gravityGun;
	
	/// <summary>
	/// Each array holds seven sprites, where slot i is the child named i+1. getStatProgressTextures
	/// fills them in Start.
	/// </summary>
	private UISprite[] Life;
	private UISprite[] Speed;
	private UISprite[] RamPower;
	private UISprite[] Jump;
	private UISprite[] GravityGun;
	
	public Transform StatLife;
	public Transform StatSpeed;
	public Transform StatRamPower;
	public Transform StatJump;
	public Transform StatGravityGun;
	
	/// <summary>
	/// Indexed by the current level to give the price of the next one. For example, life 1 costs
	/// 100 gold to reach 2, and gravityGun 0 costs 250 to reach 1. Level 7 has no price and counts
	/// as maxed.
	/// </summary>
	private int[] LIFE_RAM_THRESHOLDS = new int[]{0, 100, 200, 500, 1000, 2500, 5000};
	private int[] SPEED_JUMP_THRESHOLDS = new int[]{0, 200, 500, 1000, 2500, 5000, 10000};
	private int[] GRAVITYGUN_THRESHOLDS = new int[]{250, 500, 1000, 2500, 5000, 10000, 50000};

	public UILabel GoldForLife;
	public UILabel GoldForSpeed;
	public UILabel GoldForRam;
	public UILabel GoldForJump;
	public UILabel GoldForGun;

	public UILabel CurrentGold;
	public UILabel CurrentGems;

	private int gold;
	private int gems;


	/// <summary>
	/// When set in the inspector, Start deletes the saved levels so they fall back to their
	/// defaults.
	/// </summary>
	public bool DELETE_STAT_PROGRESS;
	
	//BuyStuffPanel
	public GameObject MainPanel;
	public GameObject BuyGemsPanel;
	public Transform BuyStuffPanel;

	public Transform NoCoinsPanel;

	/// <summary>
	/// True while the gems panel is shown; showBuyStuffPanel and showMainPanel return early then.
	/// </summary>
	private bool buyPanelOpened;
	/// <summary>
	/// The panel hidden under popups and restored when they close.
	/// </summary>
	GameObject LastPanel;

	public Transform OpenShop;

	void Awake()
	{
		print("INIT purchases");
		// Awake runs before Start, so purchases are initialised before setTarget is called.
		GooglePurchases.init(BuyGemsPanel);
	}
	

	private bool freeVersion;
	/// <summary>
	/// When positive, Start replaces the gem count with this value and saves it.
	/// </summary>
	public int TEST_GEMS;

	public Transform FullVersionButton;

	public GameObject UpgradeInfoPopup;

	void Start()
	{
		GooglePurchases.setTarget(BuyGemsPanel);
		
		if(DELETE_STAT_PROGRESS)
		{
			PlayerPrefs.DeleteKey("GOAT_LIFE");
			PlayerPrefs.DeleteKey("GOAT_SPEED");
			PlayerPrefs.DeleteKey("GOAT_RAM");
			PlayerPrefs.DeleteKey("GOAT_JUMP");
			PlayerPrefs.DeleteKey("GOAT_GUN");
		}

		//in free version
		if(PlayerPrefs.HasKey("FREE_VERSION"))
		{
			// "TRUE" hides the shop button and sets freeVersion, which stops the no-coins panel.
			// Any other stored value hides the full-version button. With no key, neither button is
			// moved.
			if(PlayerPrefs.GetString("FREE_VERSION") == "TRUE")
			{
				OpenShop.localPosition = new Vector3(0, 3000, 0);
				freeVersion = true;
			}
			else
			{
				FullVersionButton.localPosition = new Vector3(0, 3000, 0);
			}
		}


		// Color and levels must be loaded before the material is tinted and updateStats paints the
		// sprites.
		getSavedColor ();
		getSavedStats();
		
		material.material.color = goatColor;
		// This startPos is overwritten two lines later, so only the second value reaches
		// StartPicker.
		colorPicker.startPos = new Vector2(Screen.width/8,20 + Screen.height/4);
		colorPicker.sizeFull = (int)(Screen.height/3f);
		colorPicker.startPos = new Vector2(Screen.width/6,Screen.height/4);
		colorPicker.StartPicker();

		// The arrays must exist and be filled before updateStats indexes them.
		Life = new UISprite[7];
		Speed = new UISprite[7];
		RamPower = new UISprite[7];
		Jump = new UISprite[7];
		GravityGun = new UISprite[7];
		getStatProgressTextures(StatLife, Life);
		getStatProgressTextures(StatSpeed, Speed);
		getStatProgressTextures(StatRamPower, RamPower);
		getStatProgressTextures(StatJump, Jump);
		getStatProgressTextures(StatGravityGun, GravityGun);
		updateStats();

		// A missing key leaves gold or gems at 0.
		if(PlayerPrefs.HasKey("MONEY"))
		{
			gold = PlayerPrefs.GetInt("MONEY");
		}

		if(PlayerPrefs.HasKey("GEMS"))
		{
			gems = PlayerPrefs.GetInt("GEMS");
		}

		if(TEST_GEMS > 0)
		{
			gems = TEST_GEMS;
			PlayerPrefs.SetInt("GEMS", gems);
		}

		CurrentGold.text = gold.ToString();
		CurrentGems.text = gems.ToString();
		
		LastPanel = MainPanel;

		// A stored 1 shows the upgrade info popup and stores 2. A stored 2 opens the buy-stuff
		// panel and stores 3. Any other stored value is reset to 2, so a 3 leads to the buy-stuff
		// panel opening again on the following visit.
		print("FORCE UPGRADES: "+PlayerPrefs.GetInt("FORCE_UPGRADES"));
		if(PlayerPrefs.HasKey("FORCE_UPGRADES"))
		{
			if(PlayerPrefs.GetInt("FORCE_UPGRADES") == 1)
			{
				PlayerPrefs.SetInt("FORCE_UPGRADES", 2);
				showUpgradeInfoPanel();
			}
			else if(PlayerPrefs.GetInt("FORCE_UPGRADES") == 2)
			{
				PlayerPrefs.SetInt("FORCE_UPGRADES", 3);
				showBuyStuffPanel();
			}
			else
			{
				PlayerPrefs.SetInt("FORCE_UPGRADES", 2);
			}
		}
	}

	private void getSavedStats()
	{
		if(PlayerPrefs.HasKey("GOAT_LIFE"))
		{
			life = PlayerPrefs.GetInt("GOAT_LIFE");
		}
		
		if(PlayerPrefs.HasKey("GOAT_SPEED"))
		{
			speed = PlayerPrefs.GetInt("GOAT_SPEED");
		}
		
		if(PlayerPrefs.HasKey("GOAT_RAM"))
		{
			ramPower = PlayerPrefs.GetInt("GOAT_RAM");
		}
		
		if(PlayerPrefs.HasKey("GOAT_JUMP"))
		{
			jump = PlayerPrefs.GetInt("GOAT_JUMP");
		}

		if(PlayerPrefs.HasKey("GOAT_GUN"))
		{
			gravityGun = PlayerPrefs.GetInt("GOAT_GUN");
		}
		
	}

	/// <summary>
	/// Children named "1" to "7" go to slots 0 to 6 and other children are ignored. A slot with no
	/// matching child stays null.
	/// </summary>
	private void getStatProgressTextures(Transform Stat, UISprite[] array)
	{
		foreach (Transform child in Stat)
		{
			if(child.name == "1")
			{
				array[0] = child.GetComponent<UISprite>();
			}
			
			if(child.name == "2")
			{
				array[1] = child.GetComponent<UISprite>();
			}
			
			if(child.name == "3")
			{
				array[2] = child.GetComponent<UISprite>();
			}
			
			if(child.name == "4")
			{
				array[3] = child.GetComponent<UISprite>();
			}
			
			if(child.name == "5")
			{
				array[4] = child.GetComponent<UISprite>();
			}
			
			if(child.name == "6")
			{
				array[5] = child.GetComponent<UISprite>();
			}
			
			if(child.name == "7")
			{
				array[6] = child.GetComponent<UISprite>();
			}
		}
	}
	
	/// <summary>
	/// Opens the store page for the running platform; on other platforms it only logs.
	/// </summary>
	public void buyFull()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/goat-rampage/id834285437");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.eltatra.goat.rampage");
		}
		else
		{
			print("BuyFull");
		}
	}

	/// <summary>
	/// Saves the hat and color before the scene change, because the current values are held only in
	/// memory.
	/// </summary>
	public void backToMenu()
	{
		BuyStuffPanel.GetComponent<BuyStuffPanel>().saveHat();
		saveColor ();
		Application.LoadLevel("SplashScreen");
	}

	/// <summary>
	/// If any channel is missing, white is written to all three so later loads find a full set.
	/// Alpha is not stored, so the three-argument Color gives alpha 1.
	/// </summary>
	private void getSavedColor()
	{
		if(PlayerPrefs.HasKey("GOAT_COLOR_R") && PlayerPrefs.HasKey("GOAT_COLOR_G") && PlayerPrefs.HasKey("GOAT_COLOR_B"))
		{
			goatColor = new Color(PlayerPrefs.GetFloat("GOAT_COLOR_R"), PlayerPrefs.GetFloat("GOAT_COLOR_G"), PlayerPrefs.GetFloat("GOAT_COLOR_B"));
		}
		else
		{
			PlayerPrefs.SetFloat("GOAT_COLOR_R", Color.white.r);
			PlayerPrefs.SetFloat("GOAT_COLOR_G", Color.white.g);
			PlayerPrefs.SetFloat("GOAT_COLOR_B", Color.white.b);
			goatColor = Color.white;
		}
	}

	/// <summary>
	/// Reads the color back from the material, so whatever was last applied to it is what gets
	/// stored.
	/// </summary>
	private void saveColor()
	{
		goatColor = material.material.color;
		PlayerPrefs.SetFloat("GOAT_COLOR_R", goatColor.r);
		PlayerPrefs.SetFloat("GOAT_COLOR_G", goatColor.g);
		PlayerPrefs.SetFloat("GOAT_COLOR_B", goatColor.b);
	}

	/// <summary>
	/// For each stat, sprites below the level are tinted orange and the rest white. The label then
	/// shows the next price, or the localized "full " text at level 7. For example, speed 3 fills
	/// sprites 0 to 2 and shows SPEED_JUMP_THRESHOLDS[3], which is 1000.
	/// </summary>
	private void updateStats()
	{
		for(int i=0;i<life;i++)
		{
			Life[i].color =  new Color(1,0.713f,0.2f);   
		}

		for(int i=life;i<7;i++)
		{
			Life[i].color =  Color.white;   
		}

		if(life < 7)
		{
			GoldForLife.text = LIFE_RAM_THRESHOLDS[life].ToString();
		}
		else
		{
			GoldForLife.text = Localization.Get("full ");
		}


		for(int i=0;i<speed;i++)
		{
			Speed[i].color =  new Color(1,0.713f,0.2f);   
		}
		
		for(int i=speed;i<7;i++)
		{
			Speed[i].color =  Color.white;   
		}

		if(speed < 7)
		{
			GoldForSpeed.text = SPEED_JUMP_THRESHOLDS[speed].ToString();
		}
		else
		{
			GoldForSpeed.text = Localization.Get("full ");
		}

		for(int i=0;i<ramPower;i++)
		{
			RamPower[i].color = new Color(1,0.713f,0.2f);   
		}
		
		for(int i=ramPower;i<7;i++)
		{
			RamPower[i].color =  Color.white;   
		}
		
		if(ramPower < 7)
		{
			GoldForRam.text = LIFE_RAM_THRESHOLDS[ramPower].ToString();
		}
		else
		{
			GoldForRam.text = Localization.Get("full ");
		}

		for(int i=0;i<jump;i++)
		{
			Jump[i].color = new Color(1,0.713f,0.2f);   
		}
		
		for(int i=jump;i<7;i++)
		{
			Jump[i].color =  Color.white;   
		}
		
		if(jump < 7)
		{
			GoldForJump.text = SPEED_JUMP_THRESHOLDS[jump].ToString();
		}
		else
		{
			GoldForJump.text = Localization.Get("full ");
		}

		for(int i=0;i<gravityGun;i++)
		{
			GravityGun[i].color =  new Color(1,0.713f,0.2f);   
		}
		
		for(int i=gravityGun;i<7;i++)
		{
			GravityGun[i].color =  Color.white;   
		}
		
		if(gravityGun < 7)
		{
			GoldForGun.text = GRAVITYGUN_THRESHOLDS[gravityGun].ToString();
		}
		else
		{
			GoldForGun.text = Localization.Get("full ");
		}

		// Refreshes the gold label after a purchase has lowered gold.
		CurrentGold.text = gold.ToString();
	}

	/// <summary>
	/// All five buy methods follow one path. At level 7 they only play the denial sound. Otherwise,
	/// if gold covers the price at the current level, they spend it, save MONEY, raise the level,
	/// repaint and save the level; if not, they call needMoreGold. For example, life 2 with 250
	/// gold pays 200, leaving 50 gold and level 3.
	/// </summary>
	public void buyLife()
	{
		print("Buy life");
		if(life < 7)
		{
			if(gold >= LIFE_RAM_THRESHOLDS[life])
			{
				gold -= LIFE_RAM_THRESHOLDS[life];
				PlayerPrefs.SetInt("MONEY", gold);
				life++;
				updateStats();
				PlayerPrefs.SetInt("GOAT_LIFE", life);
			}else{
				needMoreGold();
			}
		}
		else
		{
			NGUITools.PlaySound(NotEnoughGold);
		}
	}
	
	public void buySpeed()
	{
		print("Buy speed");
		if(speed < 7)
		{
			if(gold >= SPEED_JUMP_THRESHOLDS[speed])
			{
				gold -= SPEED_JUMP_THRESHOLDS[speed];
				PlayerPrefs.SetInt("MONEY", gold);
				speed++;
				updateStats();
				PlayerPrefs.SetInt("GOAT_SPEED", speed);
			}else{
				needMoreGold();
			}
		}else
		{
			NGUITools.PlaySound(NotEnoughGold);
		}
	}
	
	public void buyRam()
	{
		print("Buy ramPower");
		if(ramPower < 7)
		{
			if(gold >= LIFE_RAM_THRESHOLDS[ramPower])
			{
				gold -= LIFE_RAM_THRESHOLDS[ramPower];
				PlayerPrefs.SetInt("MONEY", gold);
				ramPower++;
				if(ramPower>7)
				{
					ramPower = 7;
				}
				updateStats();
				PlayerPrefs.SetInt("GOAT_RAM", ramPower);
			}else{
				needMoreGold();
			}
		}else
		{
			NGUITools.PlaySound(NotEnoughGold);
		}
	}
	
	public void buyJump()
	{
		print("Buy jump");
		if(jump < 7)
		{
			if(gold >= SPEED_JUMP_THRESHOLDS[jump])
			{
				gold -= SPEED_JUMP_THRESHOLDS[jump];
				PlayerPrefs.SetInt("MONEY", gold);
				jump++;
				if(jump>7)
				{
					jump = 7;
				}
				updateStats();
				PlayerPrefs.SetInt("GOAT_JUMP", jump);
			}else{
				needMoreGold();
			}
		}else
		{
			NGUITools.PlaySound(NotEnoughGold);
		}
	}

	public void buyGravityGun()
	{
		print("Buy gravityGun");
		if(gravityGun < 7)
		{
			if(gold >= GRAVITYGUN_THRESHOLDS[gravityGun])
			{
				gold -= GRAVITYGUN_THRESHOLDS[gravityGun];
				PlayerPrefs.SetInt("MONEY", gold);
				gravityGun++;
				if(gravityGun>7)
				{
					gravityGun = 7;
				}
				updateStats();
				PlayerPrefs.SetInt("GOAT_GUN", gravityGun);
			}else{
				needMoreGold();
			}
		}else
		{
			NGUITools.PlaySound(NotEnoughGold);
		}
	}

	/// <summary>
	/// Plays the denial sound and shows the no-coins panel, which showNoCoinsPanel skips in the
	/// free version.
	/// </summary>
	private void needMoreGold()
	{
		NGUITools.PlaySound(NotEnoughGold);
		showNoCoinsPanel();
	}

	public void closeBuyPanel()
	{
		showBuyGemsPanel(false);
	}

	public void openBuyPanel()
	{
		showBuyGemsPanel(true);
	}

	/// <summary>
	/// Moves the buy-stuff panel to the origin, hides the main and no-coins panels and stops the
	/// picker. It records the panel as LastPanel so popups can restore it.
	/// </summary>
	public void showBuyStuffPanel()
	{
		if(buyPanelOpened)
			return;
		
		NGUITools.SetActive(MainPanel, false);
		BuyStuffPanel.transform.localPosition = Vector3.zero;
		NoCoinsPanel.transform.localPosition = new Vector3(0,3000,0);
		colorPicker.stopPicker(true);
		
		LastPanel = BuyStuffPanel.gameObject;
	}

	/// <summary>
	/// Also saves the hat, since this is the way back from the buy-stuff panel.
	/// </summary>
	public void showMainPanel()
	{
		if(buyPanelOpened)
			return;

		NGUITools.SetActive(MainPanel, true);
		BuyStuffPanel.transform.localPosition = new Vector3(0,3000,0);
		NoCoinsPanel.transform.localPosition = new Vector3(0,3000,0);
		colorPicker.stopPicker(false);
		
		LastPanel = MainPanel;
		BuyStuffPanel.GetComponent<BuyStuffPanel>().saveHat();
	}

	public void showNoCoinsPanel()
	{
		//if free version return
		if(freeVersion)
			return;

		// Hides the last recorded panel and the goat renderer so the popup is shown alone.
		NoCoinsPanel.transform.localPosition = Vector3.zero;
		NGUITools.SetActive(LastPanel, false);
		material.enabled = false;
		colorPicker.stopPicker(true);
	}

	/// <summary>
	/// Restores LastPanel and the goat. Only the main panel restarts the picker, while the
	/// buy-stuff panel refreshes its resource display instead.
	/// </summary>
	public void closeNoCashPopup()
	{
		NoCoinsPanel.transform.localPosition = new Vector3(0,3000,0);
		BuyGemsPanel.transform.localPosition = new Vector3(0,3000,0);
		NGUITools.SetActive(LastPanel, true);
		material.enabled = true;

		if(LastPanel == MainPanel)
		{
			colorPicker.stopPicker(false);	
		}
		else if(LastPanel == BuyStuffPanel.gameObject)
		{
			BuyStuffPanel.GetComponent<BuyStuffPanel>().updateResources();
		}
	}

	/// <summary>
	/// Sets buyPanelOpened first, so panel switches stay blocked the whole time the gems panel is
	/// up. Showing hides the no-coins panel, LastPanel, the goat, the hat and the picker, then asks
	/// the gems panel to refresh. Hiding reverses these steps and shows the hat again.
	/// </summary>
	public void showBuyGemsPanel(bool show)
	{
		buyPanelOpened = show;
		if(show)
		{
			NoCoinsPanel.transform.localPosition = new Vector3(0,3000,0);
			BuyGemsPanel.transform.localPosition = Vector3.zero;
			NGUITools.SetActive(LastPanel, false);
			material.enabled = false;
			BuyStuffPanel.GetComponent<BuyStuffPanel>().HatPosition.gameObject.SetActive(false);
			colorPicker.stopPicker(true);
			BuyGemsPanel.GetComponent<BuyGemsPanel>().tryToRefresh();
		}else
		{
			BuyGemsPanel.transform.localPosition = new Vector3(0,3000,0);
			NGUITools.SetActive(LastPanel, true);
			material.enabled = true;
			BuyStuffPanel goatSection = BuyStuffPanel.GetComponent<BuyStuffPanel>();

			if(LastPanel == MainPanel)
			{
				colorPicker.stopPicker(false);	
			}
			else if(LastPanel == BuyStuffPanel.gameObject)
			{
				goatSection.updateResources();
			}

			goatSection.HatPosition.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Rereads gold and gems from PlayerPrefs so values saved by other code are picked up. It then
	/// refreshes the buy-stuff panel and both labels.
	/// </summary>
	public void updateResources()
	{
		print("GoatCustomization. updateResources");
		if (PlayerPrefs.HasKey("MONEY"))
		{
			gold = PlayerPrefs.GetInt("MONEY");
		}

		if (PlayerPrefs.HasKey("GEMS"))
		{
			gems = PlayerPrefs.GetInt("GEMS");

		}

		BuyStuffPanel.GetComponent<BuyStuffPanel>().updateResources();
		
		CurrentGold.text = gold.ToString();
		CurrentGems.text = gems.ToString();
	}

	/// <summary>
	/// Calls showBuyStuffPanel to hide the main panel and set LastPanel. It then moves the stuff
	/// panel back off-screen and hides the hat and goat, so only the popup shows.
	/// </summary>
	void showUpgradeInfoPanel()
	{
		NGUITools.SetActive(UpgradeInfoPopup, true);
		showBuyStuffPanel();
		BuyStuffPanel.transform.localPosition = new Vector3(0,3000,0);
		BuyStuffPanel.GetComponent<BuyStuffPanel>().HatPosition.gameObject.SetActive(false);
		colorPicker.stopPicker(true);
		material.enabled = false;
	}

	/// <summary>
	/// Restores the hat and goat, then shows the buy-stuff panel, which was already recorded as
	/// LastPanel.
	/// </summary>
	public void closeUpgradeInfoPopup()
	{
		NGUITools.SetActive(UpgradeInfoPopup, false);
		BuyStuffPanel.GetComponent<BuyStuffPanel>().HatPosition.gameObject.SetActive(true);
		material.enabled = true;
		showBuyStuffPanel();
	}
}
