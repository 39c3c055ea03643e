/*
 * Shows and sells seven in-app packs, each defined by a gem amount, a gold amount and a fallback
 * dollar price held in parallel constants numbered 1 to 7. Start finds the label children under
 * each Info transform, fills them from those constants and schedules repeated inventory
 * consumption through GooglePurchases. tryToRefresh swaps the fallback prices for store prices and
 * reschedules itself until the flag check passes. The buy methods start a purchase by product id,
 * and the CONSUME methods credit the matching pack to the saved GEMS and MONEY totals, then notify
 * UpdateReceiver.
 */
using UnityEngine;

public class BuyGemsPanel : MonoBehaviour {

    /// <summary>
    /// Gems granted per pack; index N here pairs with GOLD_LEVELN, DOLLARS_LEVELN, InfoLevelN and
    /// one product id, so all of these must stay aligned when a pack changes.
    /// </summary>
    const int GEMS_LEVEL1 = 40;
    const int GEMS_LEVEL2 = 130;
    const int GEMS_LEVEL3 = 130;
    const int GEMS_LEVEL4 = 0;
    const int GEMS_LEVEL5 = 260;
    const int GEMS_LEVEL6 = 750;
    const int GEMS_LEVEL7 = 1800;

    /// <summary>
    /// Gold granted per pack, shown in thousands; a zero value still displays as "0k".
    /// </summary>
    const int GOLD_LEVEL1 = 5000;
    const int GOLD_LEVEL2 = 50000;
    const int GOLD_LEVEL3 = 0;
    const int GOLD_LEVEL4 = 50000;
    const int GOLD_LEVEL5 = 0;
    const int GOLD_LEVEL6 = 0;
    const int GOLD_LEVEL7 = 180000;

    /// <summary>
    /// Fallback prices shown until tryToRefresh gets a store price for the same pack.
    /// </summary>
    const float DOLLARS_LEVEL1 = 0.99f;
    const float DOLLARS_LEVEL2 = 3.99f;
    const float DOLLARS_LEVEL3 = 2.99f;
    const float DOLLARS_LEVEL4 = 1.99f;
    const float DOLLARS_LEVEL5 = 4.99f;
    const float DOLLARS_LEVEL6 = 9.99f;
    const float DOLLARS_LEVEL7 = 19.99f;
    #region labelUI
    /// <summary>
    /// Each of these transforms must have direct children named exactly "GoldValue", "GemValue" and
    /// "Dollars" carrying a UILabel, or the matching label field stays null and Start fails when it
    /// writes text.
    /// </summary>
    public Transform InfoLevel1;
    public Transform InfoLevel2;
    public Transform InfoLevel3;
    public Transform InfoLevel4;
    public Transform InfoLevel5;
    public Transform InfoLevel6;
    public Transform InfoLevel7;


    /// <summary>
    /// Filled only by Start from the InfoLevel children and written later by Start and
    /// tryToRefresh.
    /// </summary>
    UILabel GemsLevel1;
    UILabel GemsLevel2;
    UILabel GemsLevel3;
    UILabel GemsLevel4;
    UILabel GemsLevel5;
    UILabel GemsLevel6;
    UILabel GemsLevel7;
    UILabel GoldLevel1;
    UILabel GoldLevel2;
    UILabel GoldLevel3;
    UILabel GoldLevel4;
    UILabel GoldLevel5;
    UILabel GoldLevel6;
    UILabel GoldLevel7;	
    UILabel DollarsLevel1;
    UILabel DollarsLevel2;
    UILabel DollarsLevel3;
    UILabel DollarsLevel4;
    UILabel DollarsLevel5;
    UILabel DollarsLevel6;
    UILabel DollarsLevel7;	

    /// <summary>
    /// Receives an "updateResources" message after every credit in addResources.
    /// </summary>
    public GameObject UpdateReceiver;
    #endregion
    /// <summary>
    /// Once true, later tryToRefresh calls do nothing, so store prices are written at most until a
    /// pass ends with this set.
    /// </summary>
    bool PriceUpdated = false;

    void Start () {
        // The first consume check runs after one second and then every three seconds for the life
        // of this component.
        InvokeRepeating("tryToConsume", 1.0f, 3.0f);

        // Iterating a Transform visits only its direct children, so labels nested deeper are not
        // found.
        foreach (Transform t in InfoLevel1){
            if(t.name == "GoldValue"){
                GoldLevel1 = t.GetComponent<UILabel>();
            } else if (t.name == "GemValue"){
                GemsLevel1 = t.GetComponent<UILabel>();
            } else if (t.name == "Dollars"){
                DollarsLevel1 = t.GetComponent<UILabel>();
            }
        }

        foreach (Transform t in InfoLevel2){
            if(t.name == "GoldValue"){
                GoldLevel2 = t.GetComponent<UILabel>();
            } else if (t.name == "GemValue"){
                GemsLevel2 = t.GetComponent<UILabel>();
            } else if (t.name == "Dollars"){
                DollarsLevel2 = t.GetComponent<UILabel>();
            }
        }

        foreach (Transform t in InfoLevel3){
            if(t.name == "GoldValue"){
                GoldLevel3 = t.GetComponent<UILabel>();
            } else if (t.name == "GemValue"){
                GemsLevel3 = t.GetComponent<UILabel>();
            } else if (t.name == "Dollars"){
                DollarsLevel3 = t.GetComponent<UILabel>();
            }
        }

        foreach (Transform t in InfoLevel4){
            if(t.name == "GoldValue"){
                GoldLevel4 = t.GetComponent<UILabel>();
            } else if (t.name == "GemValue"){
                GemsLevel4 = t.GetComponent<UILabel>();
            } else if (t.name == "Dollars"){
                DollarsLevel4 = t.GetComponent<UILabel>();
            }
        }
        
        foreach (Transform t in InfoLevel5){
            if(t.name == "GoldValue"){
                GoldLevel5 = t.GetComponent<UILabel>();
            } else if (t.name == "GemValue"){
                GemsLevel5 = t.GetComponent<UILabel>();
            } else if (t.name == "Dollars"){
                DollarsLevel5 = t.GetComponent<UILabel>();
            }
        }
        foreach (Transform t in InfoLevel6){
            if(t.name == "GoldValue"){
                GoldLevel6 = t.GetComponent<UILabel>();
            } else if (t.name == "GemValue"){
                GemsLevel6 = t.GetComponent<UILabel>();
            } else if (t.name == "Dollars"){
                DollarsLevel6 = t.GetComponent<UILabel>();
            }
        }

        foreach (Transform t in InfoLevel7){
            if(t.name == "GoldValue"){
                GoldLevel7 = t.GetComponent<UILabel>();
            } else if (t.name == "GemValue"){
                GemsLevel7 = t.GetComponent<UILabel>();
            } else if (t.name == "Dollars"){
                DollarsLevel7 = t.GetComponent<UILabel>();
            }
        }


        // Integer division drops the remainder: 5000 gives "5k", 180000 gives "180k", and a value
        // like 1500 would show "1k".
        GoldLevel1.text = (GOLD_LEVEL1 / 1000).ToString() + "k";
        GoldLevel2.text = (GOLD_LEVEL2 / 1000).ToString() + "k";
        GoldLevel3.text = (GOLD_LEVEL3 / 1000).ToString() + "k";
        GoldLevel4.text = (GOLD_LEVEL4 / 1000).ToString() + "k";
        GoldLevel5.text = (GOLD_LEVEL5 / 1000).ToString() + "k";
        GoldLevel6.text = (GOLD_LEVEL6 / 1000).ToString() + "k";
        GoldLevel7.text = (GOLD_LEVEL7 / 1000).ToString() + "k";

        GemsLevel1.text = GEMS_LEVEL1.ToString();
        GemsLevel2.text = GEMS_LEVEL2.ToString();
        GemsLevel3.text = GEMS_LEVEL3.ToString();
        GemsLevel4.text = GEMS_LEVEL4.ToString();
        GemsLevel5.text = GEMS_LEVEL5.ToString();
        GemsLevel6.text = GEMS_LEVEL6.ToString();
        GemsLevel7.text = GEMS_LEVEL7.ToString();

        // float.ToString follows the current culture, so 0.99f becomes "0.99$" or "0,99$"
        // depending on locale.
        DollarsLevel1.text = DOLLARS_LEVEL1.ToString() + "$";
        DollarsLevel2.text = DOLLARS_LEVEL2.ToString() + "$";
        DollarsLevel3.text = DOLLARS_LEVEL3.ToString() + "$";
        DollarsLevel4.text = DOLLARS_LEVEL4.ToString() + "$";
        DollarsLevel5.text = DOLLARS_LEVEL5.ToString() + "$";
        DollarsLevel6.text = DOLLARS_LEVEL6.ToString() + "$";
        DollarsLevel7.text = DOLLARS_LEVEL7.ToString() + "$";
    }

    /// <summary>
    /// Does nothing until GooglePurchases reports it is initialized, and the repeating schedule
    /// retries it.
    /// </summary>
    void tryToConsume(){
        if (GooglePurchases.isInited){
            GooglePurchases.consumeInventory();
        }
    }

    /// <summary>
    /// Public with no internal caller in this class; the flag check makes repeated calls cheap once
    /// prices are in.
    /// </summary>
    public void tryToRefresh(){
        if (GooglePurchases.isInited && !PriceUpdated){
            string price = string.Empty;

            price = GooglePurchases.getProductPrice("gold_gems_1");
            // A price of length 0 or 1 is treated as not yet available and leaves the fallback
            // text in place.
            if (price.Length > 1) {
                DollarsLevel1.text = price;
                PriceUpdated = true;
            } else {
                // Each lookup overwrites PriceUpdated, so the value that reaches the retry check
                // is set by the later products, ending with gem_pack_4.
                PriceUpdated = false;
            }

            price = string.Empty;
            price = GooglePurchases.getProductPrice("gold_gems_2");
            if (price.Length > 1) {
                DollarsLevel2.text = price;
                PriceUpdated = true;
            }else {
                PriceUpdated = false;
            }

            price = string.Empty;
            price = GooglePurchases.getProductPrice("gem_pack_1");
            if (price.Length > 1) {
                DollarsLevel3.text = price;
                PriceUpdated = true;
            }else {
                PriceUpdated = false;
            }

            price = string.Empty;
            price = GooglePurchases.getProductPrice("gold_pack_1");
            if (price.Length > 1) {
                DollarsLevel4.text = price;
                PriceUpdated = true;
            }else {
                PriceUpdated = false;
            }

            price = string.Empty;
            price = GooglePurchases.getProductPrice("gem_pack_2");
            if (price.Length > 1) {
                // This lookup has no else branch, so an empty gem_pack_2 price leaves the flag as
                // the previous lookup set it.
                DollarsLevel5.text = price;
                PriceUpdated = true;
            }

            price = string.Empty;
            price = GooglePurchases.getProductPrice("gem_pack_3");
            if (price.Length > 1) {
                DollarsLevel6.text = price;
                PriceUpdated = true;
            } else {
                PriceUpdated = false;
            }

            price = string.Empty;
            price = GooglePurchases.getProductPrice("gem_pack_4");
            if (price.Length > 1) {
                DollarsLevel7.text = price;
                PriceUpdated = true;
            }else {
                PriceUpdated = false;
            }

            // When the flag ends false, the whole pass reruns in three seconds, rewriting any
            // labels that already got a price.
            if (!PriceUpdated ){
                // The rescheduled pass runs only while GooglePurchases is initialized and the flag
                // is still false, so once either check fails the retry chain stops.
                Invoke("tryToRefresh", 3.0f); 
            }

        }
    }


    /// <summary>
    /// Each buy method sends the product id whose price tryToRefresh writes into the same level's
    /// Dollars label.
    /// </summary>
    public void buyStarterPack () {
        print("buyStarterPack");
        GooglePurchases.purchase("gold_gems_1");
    }

    public void buyMediumPack () {
        print("buyMediumPack");
        GooglePurchases.purchase("gold_gems_2");
    }

    public void buyGemPack () {
        print("buyGemPack");
        GooglePurchases.purchase("gem_pack_1");
    }

    public void buyGoldPack () {
        print("buyGoldPack");
        GooglePurchases.purchase("gold_pack_1");
    }

    public void buyGemDealer () {
        print("buyGemDealer");
        GooglePurchases.purchase("gem_pack_2");
    }
    public void buyGemMine () {
        print("buyGemMine");
        GooglePurchases.purchase("gem_pack_3");
    }
    public void buyGoatOfWallstreet () {
        print("buyGoatOfWallstreet");
        GooglePurchases.purchase("gem_pack_4");
    }

    /// <summary>
    /// Each CONSUME method credits one pack by passing its level's gem and gold constants; for
    /// example level 3 adds 130 gems and 0 gold.
    /// </summary>
    public void CONSUME_STARTER_PACK(){
        addResources(GEMS_LEVEL1, GOLD_LEVEL1);
    }

    public void CONSUME_MEDIUM_PACK(){
        addResources(GEMS_LEVEL2, GOLD_LEVEL2);
    }
        
    public void CONSUME_GEM_PACK(){
        addResources(GEMS_LEVEL3, GOLD_LEVEL3);
    }

    public void CONSUME_GOLD_PACK(){
        addResources(GEMS_LEVEL4, GOLD_LEVEL4);
    }

    public void CONSUME_GEM_DEALER(){
        addResources(GEMS_LEVEL5, GOLD_LEVEL5);
    }

    public void CONSUME_GEM_MINE(){
        addResources(GEMS_LEVEL6, GOLD_LEVEL6);
    }

    public void CONSUME_GOAT_OF_WALLSTREET(){
        addResources(GEMS_LEVEL7, GOLD_LEVEL7);
    }

    /// <summary>
    /// Reads the saved totals, adds the pack amounts and writes both totals back before notifying
    /// the receiver.
    /// </summary>
    private void addResources(int GemsFromInApp, int GoldFromInApp){
        int Gems = 0;
        int Gold = 0;
        // A missing key counts as zero, so the first credit on a fresh install just stores the
        // pack amounts.
        if (PlayerPrefs.HasKey("GEMS")) {
            Gems = PlayerPrefs.GetInt("GEMS");
        }

        if (PlayerPrefs.HasKey("MONEY")) {
            Gold = PlayerPrefs.GetInt("MONEY");
        }

        // Plain int addition, so with 40 gems and 5000 gold saved, a medium pack stores 170 and
        // 55000.
        PlayerPrefs.SetInt("GEMS", Gems + GemsFromInApp);
        PlayerPrefs.SetInt("MONEY", Gold + GoldFromInApp);

        // DontRequireReceiver means no error is raised if UpdateReceiver has no updateResources
        // method.
        UpdateReceiver.SendMessage("updateResources",SendMessageOptions.DontRequireReceiver);
    }
}
