/*
 * Runs a shop screen where gems buy one-time unlocks, two-step gold and point multipliers, goat
 * modes that can be toggled once owned, a repeatable time upgrade and hats. Each item's state sits
 * in an int field mirrored to its own PlayerPrefs key. Start loads those keys, or deletes them
 * when TEST_PLAYERPREFS is set, then finds each item's price label and calls refreshUpgrades and
 * updateResources. Every buy handler checks the cached gem count, writes the reduced GEMS and the
 * new state, redraws through refreshUpgrades, tells GoatCustomization to update and rereads the
 * balance. Hats are cycled by changeHat, bought by buyHat and kept by saveHat through CURRENT_HAT
 * and CURRENT_HAT_NAME.
 */
using UnityEngine;

public class BuyStuffPanel : MonoBehaviour {
	/// <summary>
	/// Text for the equip-state labels of owned items; NOT_EQUIPPED is shown only for toggle items
	/// whose state is 0.
	/// </summary>
	private const string NOT_EQUIPPED = "not equiped";
	private const string EQUIPPED = "equiped";

	/// <summary>
	/// Gem prices compared against currentGems and subtracted from GEMS on purchase;
	/// UNLOCK_ALL_LEVELS is public, so other classes can read it.
	/// </summary>
	private const int REMOVE_ADS = 30;
	private const int DOUBLE_GOLD = 50;
	private const int TRIPLE_GOLD = 150;
	private const int DOUBLE_POINTS = 125;
	private const int TRIPLE_POINTS = 450;
	public const int UNLOCK_ALL_LEVELS = 30;
	private const int DISCO_GOAT = 10;
	private const int INFINITE_GRAVITY_GUN = 250;
	private const int FLAPPY_GOAT = 100;
	private const int GIANT_GOAT = 550;
	private const int MINI_GOAT = 20;
	private const int INVISIBLE_GOAT = 60;
	private const int CURSED_GOAT = 10;
	/// <summary>
	/// Count of time upgrades bought, saved under "ADDITIONAL_TIME"; refreshUpgrades derives both
	/// the next price and the shown bonus from it.
	/// </summary>
	private int ADDITIONAL_TIME_STATE = 0;

	public AudioClip ErrorSound;
	public AudioClip CashSound;

	/// <summary>
	/// Root of each item's buy button; Start searches its direct children for one named "Gems" to
	/// get the price label, and destroyChildren strips it once the item is owned.
	/// </summary>
	public Transform BuyRemoveAds;
	public Transform BuyGold;
	public Transform BuyPoints;
	public Transform BuyUnlockAllLevels;
	public Transform BuyDiscoGoat;
	public Transform BuyInfiniteGravityGun;
	public Transform BuyFlappyGoat;
	public Transform BuyGiantGoat;
	public Transform BuyAdditionalTime;
	public Transform BuyMiniGoat;
	public Transform BuyInvisibleGoat;
	public Transform BuyCursedGoat;
	
	/// <summary>
	/// Set from the inspector; receives EQUIPPED or NOT_EQUIPPED when an item is owned.
	/// </summary>
	public UILabel BuyRemoveAds_EquipState;
	public UILabel BuyGold_EquipState;
	public UILabel BuyPoints_EquipState;
	public UILabel BuyUnlockAllLevels_EquipState;
	public UILabel BuyDiscoGoat_EquipState;
	public UILabel BuyInfiniteGravityGun_EquipState;
	public UILabel BuyFlappyGoat_EquipState;
	public UILabel BuyGiantGoat_EquipState;
	public UILabel BuyAdditionalTime_EquipState;
	public UILabel BuyMiniGoat_EquipState;
	public UILabel BuyInvisibleGoat_EquipState;
	public UILabel BuyCursedGoat_EquipState;

	/// <summary>
	/// Found in Start; refreshUpgrades writes to these without a null check, so each Buy* transform
	/// needs a direct child named "Gems" carrying a UILabel.
	/// </summary>
	private UILabel RemoveAdsLabel;
	private UILabel GoldLabel;
	private UILabel PointsLabel;
	private UILabel UnlockAllLevelsLabel;
	private UILabel DiscoGoatLabel;
	private UILabel InfiniteGravityGunLabel;
	private UILabel FlappyGoatLabel;
	private UILabel GiantGoatLabel;
	private UILabel AdditionalTimeLabel;
	/// <summary>
	/// Shows the bonus seconds of the time upgrade, which grow by 5 per level while the price
	/// doubles.
	/// </summary>
	public UILabel AdditionalTimeValue;
	private UILabel MiniGoatLabel;
	private UILabel InvisibleGoatLabel;
	private UILabel CursedGoatLabel;

	/// <summary>
	/// Swapped to the X3 textures once the matching multiplier state is 2 or higher.
	/// </summary>
	public UITexture GoldMultiplierTexture;
	public UITexture PointMultiplierTexture;
	public Texture2D PointMultiplier_X3;
	public Texture2D GoldMultiplier_X3;

	//HATS
	public GameObject BuyHat;
	public UILabel HatValue;
	public UILabel HatName;
	/// <summary>
	/// Indexed by currentHat; each entry's getState, name and HatPrice_GEMS drive the hat display
	/// and purchase.
	/// </summary>
	public HatInfo[] Hats;
	public Transform HatPosition;
	/// <summary>
	/// The spawned copy of the displayed hat, destroyed at the start of every changeHat.
	/// </summary>
	Object Hat;

	/// <summary>
	/// Item states: -1 means not bought and 1 means bought or equipped. Toggle items use 0 for
	/// owned but not equipped. The multiplier fields start at 1, meaning x1, and rise to 3. These
	/// defaults stay in place when a key is absent.
	/// </summary>
	private int REMOVE_ADS_STATE = -1;
	private int GOLD_STATE = 1;
	private int POINTS_STATE = 1;
	private int UNLOCK_ALL_LEVELS_STATE = -1;
	private int DISCO_GOAT_STATE = -1;
	private int INFINITE_GRAVITY_GUN_STATE = -1;
	private int FLAPPY_GOAT_STATE = -1;
	private int GIANT_GOAT_STATE = -1;
	private int MINI_GOAT_STATE = -1;
	private int INVISIBLE_GOAT_STATE = -1;
	private int CURSED_GOAT_STATE = -1;
	private bool PayWithGems = true;
	Color GemColor = new Color(0, 0, 0);
	Color GoldColor = new Color(0, 0, 0);
	private int HAT_CAP_STATE = -1;
	private int HAT_WINTER_STATE = -1;
	private int HAT_ARMY_STATE = -1;
	private int HAT_COWBOY_STATE = -1;
	private int HAT_RUSSIAN_STATE = -1;
	private int HAT_MAGICIAN_STATE = -1;
	private int HAT_SANTA_STATE = -1;
	private int HAT_RASTA_STATE = -1;
	private int HAT_BUNNY_STATE = -1;

	/// <summary>
	/// Cached copies of MONEY and GEMS; every purchase check reads this cache, so updateResources
	/// must run after each write to GEMS.
	/// </summary>
	private int currentGold;
	private int currentGems;

	/// <summary>
	/// Gem price of the next time upgrade; refreshUpgrades recomputes it as 5 *
	/// 2^ADDITIONAL_TIME_STATE.
	/// </summary>
	private int ADDITIONAL_TIME = 5;

	/// <summary>
	/// -1 means no hat; otherwise an index into Hats.
	/// </summary>
	private int currentHat = -1;
	private int[] hatPrices = new int[10] {0, 5, 10, 15, 20, 25, 30, 50, 80, 100};

	public GoatCustomization GoatCustomization;

	/// <summary>
	/// When true, Start deletes the item keys instead of loading them, so the fields keep their
	/// defaults; GEMS, MONEY and the hat keys are left as they are.
	/// </summary>
	public bool TEST_PLAYERPREFS = false;

	/// <summary>
	/// Loads saved state, finds the price labels and draws the panel.
	/// </summary>
	void Start () {
		if(!TEST_PLAYERPREFS){

		// Each key is read only if present, so a fresh install keeps the field defaults.
		if(PlayerPrefs.HasKey("REMOVE_ADS"))REMOVE_ADS_STATE = PlayerPrefs.GetInt("REMOVE_ADS");
		if(PlayerPrefs.HasKey("GOLD_MULTI"))GOLD_STATE = PlayerPrefs.GetInt("GOLD_MULTI");
		if(PlayerPrefs.HasKey("POINTS_MULTI"))POINTS_STATE = PlayerPrefs.GetInt("POINTS_MULTI");
		if(PlayerPrefs.HasKey("UNLOCK_ALL_LEVELS"))UNLOCK_ALL_LEVELS_STATE = PlayerPrefs.GetInt("UNLOCK_ALL_LEVELS");
		if(PlayerPrefs.HasKey("DISCO_GOAT"))DISCO_GOAT_STATE = PlayerPrefs.GetInt("DISCO_GOAT");
		if(PlayerPrefs.HasKey("INFINITE_GRAVITY_GUN"))INFINITE_GRAVITY_GUN_STATE = PlayerPrefs.GetInt("INFINITE_GRAVITY_GUN");
		if(PlayerPrefs.HasKey("FLAPPY_GOAT"))FLAPPY_GOAT_STATE = PlayerPrefs.GetInt("FLAPPY_GOAT");
		if(PlayerPrefs.HasKey("GIANT_GOAT"))GIANT_GOAT_STATE = PlayerPrefs.GetInt("GIANT_GOAT");
		if(PlayerPrefs.HasKey("MINI_GOAT"))MINI_GOAT_STATE = PlayerPrefs.GetInt("MINI_GOAT");
		if(PlayerPrefs.HasKey("ADDITIONAL_TIME"))ADDITIONAL_TIME_STATE = PlayerPrefs.GetInt("ADDITIONAL_TIME");
		if(PlayerPrefs.HasKey("INVISIBLE_GOAT"))INVISIBLE_GOAT_STATE = PlayerPrefs.GetInt("INVISIBLE_GOAT");
		if(PlayerPrefs.HasKey("CURSED_GOAT"))CURSED_GOAT_STATE = PlayerPrefs.GetInt("CURSED_GOAT");

		// refreshUpgrades later decrements this and changeHat increments it back, so the saved hat
		// is the one shown.
		if(PlayerPrefs.HasKey("CURRENT_HAT"))currentHat = PlayerPrefs.GetInt("CURRENT_HAT");

		}else{

		// Only the item keys are removed; CURRENT_HAT is still not read in this branch, so
		// currentHat stays -1.
		PlayerPrefs.DeleteKey("REMOVE_ADS");
		PlayerPrefs.DeleteKey("GOLD_MULTI");
		PlayerPrefs.DeleteKey("POINTS_MULTI");
		PlayerPrefs.DeleteKey("UNLOCK_ALL_LEVELS");
		PlayerPrefs.DeleteKey("DISCO_GOAT");
		PlayerPrefs.DeleteKey("INFINITE_GRAVITY_GUN");
		PlayerPrefs.DeleteKey("FLAPPY_GOAT");
		PlayerPrefs.DeleteKey("GIANT_GOAT");
		PlayerPrefs.DeleteKey("MINI_GOAT");
		PlayerPrefs.DeleteKey("ADDITIONAL_TIME");
		PlayerPrefs.DeleteKey("INVISIBLE_GOAT");
		PlayerPrefs.DeleteKey("CURSED_GOAT");

		}

		// Iterating a Transform visits only its direct children; if several are named "Gems", the
		// last one found is kept.
		foreach(Transform child in BuyRemoveAds){if(child.name == "Gems"){
			RemoveAdsLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyGold){if(child.name == "Gems"){
			GoldLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyPoints){if(child.name == "Gems"){
			PointsLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyUnlockAllLevels){if(child.name == "Gems"){
			UnlockAllLevelsLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyDiscoGoat){if(child.name == "Gems"){
			DiscoGoatLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyInfiniteGravityGun){if(child.name == "Gems"){
			InfiniteGravityGunLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyFlappyGoat){if(child.name == "Gems"){
			FlappyGoatLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyGiantGoat){if(child.name == "Gems"){
			GiantGoatLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyMiniGoat){if(child.name == "Gems"){
			MiniGoatLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyAdditionalTime){if(child.name == "Gems"){
			AdditionalTimeLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyInvisibleGoat){if(child.name == "Gems"){
			InvisibleGoatLabel = child.GetComponent<UILabel>();
		}}foreach(Transform child in BuyCursedGoat){if(child.name == "Gems"){
			CursedGoatLabel = child.GetComponent<UILabel>();
		}}

		// Must run after the labels are found, and updateResources fills the gem cache before any
		// buy handler can run.
		refreshUpgrades();
		updateResources();
}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for an absent key, so a new player starts with 0 gold and 0
	/// gems.
	/// </summary>
	public void updateResources(){
		currentGold = PlayerPrefs.GetInt("MONEY");
		currentGems = PlayerPrefs.GetInt("GEMS");	

	}

	/// <summary>
	/// Redraws every item from its state field and re-shows the current hat; it runs after every
	/// change and is safe to call repeatedly.
	/// </summary>
	private void refreshUpgrades(){

		// One-time items show their price while unbought; once bought, the price UI is stripped
		// and the label reads EQUIPPED.
		if(REMOVE_ADS_STATE == -1) RemoveAdsLabel.text = REMOVE_ADS.ToString();
		else {destroyChildren(BuyRemoveAds); BuyRemoveAds_EquipState.text = EQUIPPED;}

		// State 1 shows the x2 price; state 2 shows the x3 price and the X3 icon; any other value,
		// in practice 3, keeps the X3 icon and removes the buy UI.
		if(GOLD_STATE == 1)GoldLabel.text = DOUBLE_GOLD.ToString();
		else if(GOLD_STATE == 2){
			GoldLabel.text = TRIPLE_GOLD.ToString();
			GoldMultiplierTexture.mainTexture = GoldMultiplier_X3;
		}
		else {
			GoldMultiplierTexture.mainTexture = GoldMultiplier_X3;
			destroyChildren(BuyGold); 
			BuyGold_EquipState.text = EQUIPPED;
		}

		if(POINTS_STATE == 1)PointsLabel.text = DOUBLE_POINTS.ToString();
		else if(POINTS_STATE == 2){
			PointsLabel.text = TRIPLE_POINTS.ToString();
			PointMultiplierTexture.mainTexture = PointMultiplier_X3;
		}
		else {
			PointMultiplierTexture.mainTexture = PointMultiplier_X3;
			destroyChildren(BuyPoints); 
			BuyPoints_EquipState.text = EQUIPPED;
		}

		if(UNLOCK_ALL_LEVELS_STATE == -1)UnlockAllLevelsLabel.text = UNLOCK_ALL_LEVELS.ToString();
		else {destroyChildren(BuyUnlockAllLevels); BuyUnlockAllLevels_EquipState.text = EQUIPPED;}

		// Toggle items show their price at -1; at 0 or 1 the price UI is removed and the label
		// reflects whether the item is equipped.
		if(DISCO_GOAT_STATE == -1)DiscoGoatLabel.text = DISCO_GOAT.ToString();
		else if(DISCO_GOAT_STATE == 0){destroyChildren(BuyDiscoGoat);BuyDiscoGoat_EquipState.text = NOT_EQUIPPED;}
		else {destroyChildren(BuyDiscoGoat);BuyDiscoGoat_EquipState.text = EQUIPPED;}

		if(INFINITE_GRAVITY_GUN_STATE == -1)InfiniteGravityGunLabel.text = INFINITE_GRAVITY_GUN.ToString();
		else if(INFINITE_GRAVITY_GUN_STATE == 0){destroyChildren(BuyInfiniteGravityGun);BuyInfiniteGravityGun_EquipState.text = NOT_EQUIPPED;}
		else {destroyChildren(BuyInfiniteGravityGun);BuyInfiniteGravityGun_EquipState.text = EQUIPPED;}

		if(FLAPPY_GOAT_STATE == -1)FlappyGoatLabel.text = FLAPPY_GOAT.ToString();
		else if(FLAPPY_GOAT_STATE == 0){destroyChildren(BuyFlappyGoat);BuyFlappyGoat_EquipState.text = NOT_EQUIPPED;}
		else {destroyChildren(BuyFlappyGoat);BuyFlappyGoat_EquipState.text = EQUIPPED;}

		if(GIANT_GOAT_STATE == -1)GiantGoatLabel.text = GIANT_GOAT.ToString();
		else if(GIANT_GOAT_STATE == 0){destroyChildren(BuyGiantGoat);BuyGiantGoat_EquipState.text = NOT_EQUIPPED;}
		else {destroyChildren(BuyGiantGoat);BuyGiantGoat_EquipState.text = EQUIPPED;}

		if(MINI_GOAT_STATE == -1)MiniGoatLabel.text = MINI_GOAT.ToString();
		else if(MINI_GOAT_STATE == 0){destroyChildren(BuyMiniGoat);BuyMiniGoat_EquipState.text = NOT_EQUIPPED;}
		else {destroyChildren(BuyMiniGoat);BuyMiniGoat_EquipState.text = EQUIPPED;}

		if(INVISIBLE_GOAT_STATE == -1)InvisibleGoatLabel.text = INVISIBLE_GOAT.ToString();
		else if(INVISIBLE_GOAT_STATE == 0){destroyChildren(BuyInvisibleGoat);BuyInvisibleGoat_EquipState.text = NOT_EQUIPPED;}
		else {destroyChildren(BuyInvisibleGoat);BuyInvisibleGoat_EquipState.text = EQUIPPED;}

		if(CURSED_GOAT_STATE == -1)CursedGoatLabel.text = CURSED_GOAT.ToString();
		else if(CURSED_GOAT_STATE == 0){destroyChildren(BuyCursedGoat);BuyCursedGoat_EquipState.text = NOT_EQUIPPED;}
		else {destroyChildren(BuyCursedGoat);BuyCursedGoat_EquipState.text = EQUIPPED;}

		// Example: state 0 gives price 5 and "+ 5s"; state 2 gives price 20 and "+ 15s".
		ADDITIONAL_TIME = (int)(Mathf.Pow (2,ADDITIONAL_TIME_STATE) * 5);
		AdditionalTimeLabel.text = ADDITIONAL_TIME.ToString();
		AdditionalTimeValue.text = "+ " + ((ADDITIONAL_TIME_STATE +1 ) * 5) + "s";

		// changeHat increments before use, so stepping back first redraws the same hat; with -1
		// this becomes -2, then -1, which takes the "none" branch.
		currentHat--; changeHat();
	}

	/// <summary>
	/// Keeps the child named "Buy" but blanks its label, and destroys every other child; the "Buy"
	/// child must carry a UILabel.
	/// </summary>
	void destroyChildren(Transform parent){
		foreach(Transform child in parent){if(child.name != "Buy"){
			Destroy(child.gameObject);
		}else{
			child.GetComponent<UILabel>().text = string.Empty;
		}}
	}

	//REMOVE ADS

	public void RemoveAds(){
		print ("RemoveAds");

		// Only the unbought state can be purchased; a second tap only plays the error sound.
		if(REMOVE_ADS_STATE == -1){
			// Checks the cached balance; a shortfall plays the error sound and opens the no-coins
			// panel through GoatCustomization.
			if(currentGems >= REMOVE_ADS ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - REMOVE_ADS);
				REMOVE_ADS_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("REMOVE_ADS",REMOVE_ADS_STATE);
				// Turns ads off at once through the AdMobController singleton, in addition to
				// saving the flag.
				AdMobController.Instance.toggleAds(false);
				refreshUpgrades();
				// refreshResources makes GoatCustomization redraw, then updateResources rereads
				// GEMS, so the next check sees the reduced balance.
				refreshResources(); updateResources();

			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}

		}else{
			NGUITools.PlaySound(ErrorSound);
		}

	}

	//GOLD MULTIPLIER X2, X3

	public void GoldMultiplier(){
		print ("GoldMultiplier");

		// Two paid steps: x1 to x2 costs DOUBLE_GOLD, and x2 to x3 costs TRIPLE_GOLD. Example:
		// with 60 gems at state 1, the player pays 50, is left with 10 and moves to state 2; the
		// next tap needs 150.
		if(GOLD_STATE == 1){
			if(currentGems >= DOUBLE_GOLD ){	
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - DOUBLE_GOLD);
				
				GOLD_STATE = 2;//X1 => 1, X2 => 2, X3 => 3
				PlayerPrefs.SetInt("GOLD_MULTI", GOLD_STATE);
				refreshUpgrades();
				refreshResources(); updateResources();

			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else if(GOLD_STATE == 2){
			if(currentGems >= TRIPLE_GOLD ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - TRIPLE_GOLD);
				
				GOLD_STATE = 3;//X1 => 1, X2 => 2, X3 => 3
				PlayerPrefs.SetInt("GOLD_MULTI", GOLD_STATE);
				refreshUpgrades();
				refreshResources(); updateResources();

			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else{

			// At state 3, or any other value, nothing is bought.
			NGUITools.PlaySound(ErrorSound);
		}

	}

	//POINTS MULTIPLIER X2, X3

	public void PointsMultiplier(){
		print ("PointsMultiplier");
		
		// Same two-step flow as GoldMultiplier, priced with DOUBLE_POINTS and then TRIPLE_POINTS
		// and saved under POINTS_MULTI.
		if(POINTS_STATE == 1){
			if(currentGems >= DOUBLE_POINTS ){	
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - DOUBLE_POINTS);
				
				POINTS_STATE = 2;//X1 => 1, X2 => 2, X3 => 3
				PlayerPrefs.SetInt("POINTS_MULTI", POINTS_STATE);
				refreshUpgrades();
				refreshResources(); updateResources();

			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else if(POINTS_STATE == 2){
			if(currentGems >= TRIPLE_POINTS ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - TRIPLE_POINTS);
				
				POINTS_STATE = 3;//X1 => 1, X2 => 2, X3 => 3
				PlayerPrefs.SetInt("POINTS_MULTI", POINTS_STATE);
				refreshUpgrades();
				refreshResources(); updateResources();

			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else{			
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//UNLOCK ALL LEVELS

	public void UnlockAllLevels(){
		print ("UnlockAllLevels");
		// One-time purchase; any state other than -1 only plays the error sound.
		if(UNLOCK_ALL_LEVELS_STATE == -1){
			if(currentGems >= UNLOCK_ALL_LEVELS ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - UNLOCK_ALL_LEVELS);
				UNLOCK_ALL_LEVELS_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1	
				PlayerPrefs.SetInt("UNLOCK_ALL_LEVELS", UNLOCK_ALL_LEVELS_STATE);
			
				refreshUpgrades();
				refreshResources(); updateResources();
			
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//DISCO GOAT

	public void DiscoGoat(){
		print ("DiscoGoat");
		
		// The first tap buys and equips the item; later taps switch between 0 and 1 for free, so
		// no gems change and no resource refresh is needed.
		if(DISCO_GOAT_STATE == -1){
			if(currentGems >= DISCO_GOAT ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - DISCO_GOAT);
				DISCO_GOAT_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("DISCO_GOAT", DISCO_GOAT_STATE);

				refreshUpgrades();
				refreshResources(); updateResources();
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}

		}else if(DISCO_GOAT_STATE == 0){
			DISCO_GOAT_STATE = 1;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("DISCO_GOAT", DISCO_GOAT_STATE);
			refreshUpgrades();
		}else if(DISCO_GOAT_STATE == 1){
			DISCO_GOAT_STATE = 0;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("DISCO_GOAT", DISCO_GOAT_STATE);
			refreshUpgrades();
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}
	
	//INFINITE GRAVITY GUN

	public void InfiniteGravityGun(){
		print ("InfiniteGravityGun");
		
		// Only the purchase is handled here; every state other than -1 plays the error sound, so
		// this item is never toggled from this panel.
		if(INFINITE_GRAVITY_GUN_STATE == -1){
			if(currentGems >= INFINITE_GRAVITY_GUN ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - INFINITE_GRAVITY_GUN);
				INFINITE_GRAVITY_GUN_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("INFINITE_GRAVITY_GUN", INFINITE_GRAVITY_GUN_STATE);
		
				refreshUpgrades();
				refreshResources(); updateResources();
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//FLAPPY GOAT

	public void FlappyGoat(){
		print ("FlappyGoat");
		
		// Same buy-then-toggle flow as DiscoGoat, saved under FLAPPY_GOAT.
		if(FLAPPY_GOAT_STATE == -1){
			if(currentGems >= FLAPPY_GOAT ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - FLAPPY_GOAT);
				FLAPPY_GOAT_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("FLAPPY_GOAT", FLAPPY_GOAT_STATE);
		
				refreshUpgrades();
				refreshResources(); updateResources();
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else if(FLAPPY_GOAT_STATE == 0){
			FLAPPY_GOAT_STATE = 1;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("FLAPPY_GOAT", FLAPPY_GOAT_STATE);
			refreshUpgrades();
		}else if(FLAPPY_GOAT_STATE == 1){
			FLAPPY_GOAT_STATE = 0;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("FLAPPY_GOAT", FLAPPY_GOAT_STATE);
			refreshUpgrades();
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//GIANT GOAT

	public void GiantGoat(){
		print ("GiantGoat");
		
		// Same buy-then-toggle flow as DiscoGoat, except that equipping the giant goat unequips
		// the mini goat.
		if(GIANT_GOAT_STATE == -1){
			if(currentGems >= GIANT_GOAT ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - GIANT_GOAT);
				GIANT_GOAT_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("GIANT_GOAT", GIANT_GOAT_STATE);
				// Giant and mini goat exclusion: an equipped mini goat drops to 0, owned but not
				// equipped, and is saved so the rule also holds after a reload.
				if(MINI_GOAT_STATE == 1){
					MINI_GOAT_STATE = 0;
					PlayerPrefs.SetInt("MINI_GOAT", MINI_GOAT_STATE);
				}
				refreshUpgrades();
				refreshResources(); updateResources();
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else if(GIANT_GOAT_STATE == 0){
			GIANT_GOAT_STATE = 1;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("GIANT_GOAT", GIANT_GOAT_STATE);
			if(MINI_GOAT_STATE == 1){
				MINI_GOAT_STATE = 0;
				PlayerPrefs.SetInt("MINI_GOAT", MINI_GOAT_STATE);
			}
			refreshUpgrades();

		}else if(GIANT_GOAT_STATE == 1){
			GIANT_GOAT_STATE = 0;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("GIANT_GOAT", GIANT_GOAT_STATE);
			refreshUpgrades();
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//MINI GOAT
	
	public void MiniGoat(){
		print ("MiniGoat");
		
		// Mirror of GiantGoat: equipping the mini goat unequips an equipped giant goat.
		if(MINI_GOAT_STATE == -1){
			if(currentGems >= MINI_GOAT ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - MINI_GOAT);
				MINI_GOAT_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("MINI_GOAT", MINI_GOAT_STATE);
				if(GIANT_GOAT_STATE == 1){
					GIANT_GOAT_STATE = 0;
					PlayerPrefs.SetInt("GIANT_GOAT", GIANT_GOAT_STATE);
				}
				refreshUpgrades();
				refreshResources(); updateResources();
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else if(MINI_GOAT_STATE == 0){
			MINI_GOAT_STATE = 1;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("MINI_GOAT", MINI_GOAT_STATE);
			if(GIANT_GOAT_STATE == 1){
				GIANT_GOAT_STATE = 0;
				PlayerPrefs.SetInt("GIANT_GOAT", GIANT_GOAT_STATE);
			}
			refreshUpgrades();
		}else if(MINI_GOAT_STATE == 1){
			MINI_GOAT_STATE = 0;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("MINI_GOAT", MINI_GOAT_STATE);
			refreshUpgrades();
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//INVISIBLE GOAT
	
	public void InvisibleGoat(){
		print ("InvisibleGoat");
		
		// Plain buy-then-toggle flow with no exclusion rule.
		if(INVISIBLE_GOAT_STATE == -1){
			if(currentGems >= INVISIBLE_GOAT ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - INVISIBLE_GOAT);
				INVISIBLE_GOAT_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("INVISIBLE_GOAT", INVISIBLE_GOAT_STATE);
				refreshUpgrades();
				refreshResources(); updateResources();
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else if(INVISIBLE_GOAT_STATE == 0){
			INVISIBLE_GOAT_STATE = 1;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("INVISIBLE_GOAT", INVISIBLE_GOAT_STATE);
			refreshUpgrades();
		}else if(INVISIBLE_GOAT_STATE == 1){
			INVISIBLE_GOAT_STATE = 0;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("INVISIBLE_GOAT", INVISIBLE_GOAT_STATE);
			refreshUpgrades();
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//CURSED GOAT
	
	public void CursedGoat(){
		print ("CursedGoat");
		
		// Plain buy-then-toggle flow with no exclusion rule.
		if(CURSED_GOAT_STATE == -1){
			if(currentGems >= CURSED_GOAT ){
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - CURSED_GOAT);
				CURSED_GOAT_STATE = 1;//NOT BOUGHT => -1, BOUGHT => 1
				PlayerPrefs.SetInt("CURSED_GOAT", CURSED_GOAT_STATE);
				refreshUpgrades();
				refreshResources(); updateResources();
			}else{
				NGUITools.PlaySound(ErrorSound);
				GoatCustomization.showNoCoinsPanel();
			}
		}else if(CURSED_GOAT_STATE == 0){
			CURSED_GOAT_STATE = 1;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("CURSED_GOAT", CURSED_GOAT_STATE);
			refreshUpgrades();
		}else if(CURSED_GOAT_STATE == 1){
			CURSED_GOAT_STATE = 0;//NOT EQUIPED => 0, EQUIPED => 1
			PlayerPrefs.SetInt("CURSED_GOAT", CURSED_GOAT_STATE);
			refreshUpgrades();
		}else{
			NGUITools.PlaySound(ErrorSound);
		}
	}

	//ADDITIONAL TIME

	public void AdditionalTime(){
		print ("AdditionalTime");
		
		// Repeatable with no upper limit; each purchase raises the level by one and doubles the
		// price.
		if(currentGems >= ADDITIONAL_TIME ){ 
			NGUITools.PlaySound(CashSound);
			PlayerPrefs.SetInt("GEMS", currentGems - ADDITIONAL_TIME);
			ADDITIONAL_TIME_STATE++;
			PlayerPrefs.SetInt("ADDITIONAL_TIME", ADDITIONAL_TIME_STATE);

			// Doubling in place matches the 5 * 2^state formula in refreshUpgrades. Example: going
			// from level 1 to level 2 moves the price from 10 to 20.
			ADDITIONAL_TIME *= 2;
			AdditionalTimeLabel.text = ADDITIONAL_TIME.ToString();
			// The bonus grows linearly, so level 2 shows "+ 15s".
			AdditionalTimeValue.text = "+ " + ((ADDITIONAL_TIME_STATE +1 ) * 5) + "s";

			refreshResources();
			updateResources();
		}else{
			NGUITools.PlaySound(ErrorSound);
			GoatCustomization.showNoCoinsPanel();

		}

	}

	/// <summary>
	/// Passes the balance change on to GoatCustomization, which redraws its own display.
	/// </summary>
	private void refreshResources(){
		GoatCustomization.updateResources();
	}

	/// <summary>
	/// Advances to the next hat and wraps to "none" after the last one. With 3 hats, taps cycle -1,
	/// 0, 1, 2, -1.
	/// </summary>
	public void changeHat(){
		Destroy(Hat);

		currentHat ++;

		// The == -1 case is reached when refreshUpgrades has stepped back from -1 to -2.
		if(currentHat >= this.Hats.Length || currentHat == -1){
			currentHat = -1;
			HatName.text = "none";
			NGUITools.SetActive(BuyHat, false);
		}
		if(currentHat >= 0){
			HatName.text = Hats[currentHat].name;
		
			// Only an unbought hat (-1) shows the buy button with its gem price; owned hats (0 or
			// 1) hide it.
			int state = Hats[currentHat].getState();
		
			switch(state){
			case -1:
				NGUITools.SetActive(BuyHat, true);
				HatValue.text = Hats[currentHat].HatPrice_GEMS.ToString();
				break;
				
			case 0:
				NGUITools.SetActive(BuyHat, false);
				break;
				
			case 1:
				NGUITools.SetActive(BuyHat, false);
				break;
			}
		
			// The copy is placed at HatPosition, shrunk to 0.2 of its scale, and then parented;
			// assigning transform.parent keeps the world position.
			Hat = Instantiate(Hats[currentHat].gameObject);
			((GameObject)Hat).transform.position = this.HatPosition.position;
			((GameObject)Hat).transform.localScale = new Vector3(((GameObject)Hat).transform.localScale.x * 0.2f, ((GameObject)Hat).transform.localScale.y * 0.2f, ((GameObject)Hat).transform.localScale.z * 0.2f);
			((GameObject)Hat).transform.parent = HatPosition;
		}

	}	

	/// <summary>
	/// Buys the displayed hat. It indexes Hats directly, so currentHat must be 0 or greater when
	/// this runs.
	/// </summary>
	public void buyHat(){

		if(Hats[currentHat].getState() == -1){
			// Equivalent to checking that the cached gems cover the hat's price.
			if(currentGems - Hats[currentHat].HatPrice_GEMS >= 0)
			{
				NGUITools.PlaySound(CashSound);
				PlayerPrefs.SetInt("GEMS", currentGems - Hats[currentHat].HatPrice_GEMS);
				// A bought hat also becomes the saved selection, and its name is written to
				// CURRENT_HAT_NAME further down.
				PlayerPrefs.SetInt("CURRENT_HAT", currentHat);
				Hats[currentHat].setState(1);
				Hats[currentHat].saveState();
				refreshResources(); updateResources();
				PlayerPrefs.SetString("CURRENT_HAT_NAME", Hats[currentHat].name);
				NGUITools.SetActive(BuyHat, false);	
			}else{
				NGUITools.PlaySound(ErrorSound);	
			}
		}else{
			NGUITools.PlaySound(ErrorSound);
		}

	}

	/// <summary>
	/// Keeps the displayed hat as the selection only if it is "none" or already owned. Otherwise
	/// the display reverts to the last saved hat.
	/// </summary>
	public void saveHat(){
	
		// "none" is stored as index -1.
		if(currentHat < 0){PlayerPrefs.SetInt("CURRENT_HAT", -1);PlayerPrefs.SetString("CURRENT_HAT_NAME", "none");}
		else if(Hats[currentHat].getState() != -1){
			PlayerPrefs.SetInt("CURRENT_HAT", currentHat);
			PlayerPrefs.SetString("CURRENT_HAT_NAME", Hats[currentHat].name);
		}else{currentHat = PlayerPrefs.GetInt("CURRENT_HAT", -1) - 1;

			// Reverting subtracts 1 from the saved index because changeHat adds 1. Example: a
			// saved value of 2 gives currentHat 1, and changeHat then shows hat 2. A saved value
			// of -1 gives -2, which changeHat resolves to "none".
			if(currentHat + 1 < 0 || currentHat + 1 >= Hats.Length)PlayerPrefs.SetString("CURRENT_HAT_NAME", "none");
			else PlayerPrefs.SetString("CURRENT_HAT_NAME", Hats[currentHat + 1].name);
	
			changeHat();
		}
	}
}
