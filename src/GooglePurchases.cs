/*
 * Connects to in-app billing, registers the sellable and test product ids, and turns each
 * successful purchase into a consume request so that every pack can be bought again. Startup is a
 * chain of events. init loads the store, then the setup-finished handler asks for product details.
 * The details handler marks the class ready and consumes a leftover purchase. When a consume
 * succeeds, a message named after the pack goes to BroadcastTarget, and the next leftover purchase
 * is consumed. All state is static, so one broadcast target serves the whole game.
 */
using UnityEngine;

public class GooglePurchases : MonoBehaviour
{
	
	private const bool DEBUG_POPUPS = false;
	
	#region google play store ids
	public const string STARTER_PACK 		= "gold_gems_1";	
	public const string MEDIUM_PACK 		= "gold_gems_2";	
	public const string GEM_PACK 			= "gem_pack_1";
	public const string GOLD_PACK 			= "gold_pack_1";
	public const string GEM_DEALER 			= "gem_pack_2";
	public const string GEM_MINE	 		= "gem_pack_3";
	public const string GOAT_OF_WALLSTREET  = "gem_pack_4";

	public const string ANDROID_TEST_PURCHASED = "android.test.purchased";
	public const string ANDROID_TEST_CANCELED = "android.test.canceled";
	public const string ANDROID_TEST_REFUNDED = "android.test.refunded";
	public const string ANDROID_TEST_ITEM_UNAVALIABLE = "android.test.item_unavailable";
	#endregion

	//https://play.google.com/apps/publish
	public const string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
	
	/// <summary>
	/// Set only when product details load successfully; until then init does not return early.
	/// </summary>
	private static bool _isInited = false;
	private static int GemsPurchased = 0;
	private static int GoldPurchased = 0;
	/// <summary>
	/// Receives the CONSUME_ messages, so init or setTarget must set it before any consume
	/// completes, because OnProcessingConsumeProduct calls SendMessage on it.
	/// </summary>
	public static GameObject BroadcastTarget;
	
	public static void init(GameObject BroadcastTarget)
	{
		if (isInited) return;
	
		GooglePurchases.BroadcastTarget = BroadcastTarget;
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_PURCHASED);
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_CANCELED);
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_REFUNDED);
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_ITEM_UNAVALIABLE);
		AndroidInAppPurchaseManager.instance.addProduct(STARTER_PACK);
		AndroidInAppPurchaseManager.instance.addProduct(MEDIUM_PACK);
		AndroidInAppPurchaseManager.instance.addProduct(GEM_PACK);
		AndroidInAppPurchaseManager.instance.addProduct(GOLD_PACK);
		AndroidInAppPurchaseManager.instance.addProduct(GEM_DEALER);
		AndroidInAppPurchaseManager.instance.addProduct(GEM_MINE);
		AndroidInAppPurchaseManager.instance.addProduct(GOAT_OF_WALLSTREET);
		// Listeners are registered before loadStore so the setup-finished event has a handler when
		// it arrives.
		AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
		AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
		AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
		AndroidInAppPurchaseManager.instance.loadStore(base64EncodedPublicKey);
	}
	
	public static void setTarget(GameObject BroadcastTarget)
	{
		GooglePurchases.BroadcastTarget = BroadcastTarget;
	}
	
	public static void purchase(string SKU)
	{
		AndroidInAppPurchaseManager.instance.purchase(SKU);
	}
	
	public static void consume(string SKU) 
	{
		AndroidInAppPurchaseManager.instance.consume(SKU);
	}
	
	public static bool isInited
	{
		get {
			return _isInited;
		}
	}
	
	
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
	{
		// Only the seven pack ids are consumed here. A successful purchase of any other id, such
		// as the test ids, stays in the inventory and can be consumed later through
		// consumeInventory.
		switch(purchase.SKU) {
			case STARTER_PACK:
				consume(STARTER_PACK);
			break;
			case MEDIUM_PACK:
				consume(MEDIUM_PACK);
			break;
			case GEM_PACK:
				consume(GEM_PACK);
			break;
			case GOLD_PACK:
				consume(GOLD_PACK);
			break;	
			case GEM_DEALER:
				consume(GEM_DEALER);
			break;
			case GEM_MINE:
				consume(GEM_MINE);
			break;
			case GOAT_OF_WALLSTREET:
				consume(GOAT_OF_WALLSTREET);
			break;
		}
	}
	
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
	{
		switch(purchase.SKU) {
			case STARTER_PACK:
				// DontRequireReceiver means no error is raised if the target lacks a method of
				// this name. The consume has already gone through, though, so nothing is granted
				// in that case.
				BroadcastTarget.SendMessage("CONSUME_STARTER_PACK", SendMessageOptions.DontRequireReceiver);
			break;
			case MEDIUM_PACK:
				BroadcastTarget.SendMessage("CONSUME_MEDIUM_PACK", SendMessageOptions.DontRequireReceiver);
			break;
			case GEM_PACK:
				BroadcastTarget.SendMessage("CONSUME_GEM_PACK", SendMessageOptions.DontRequireReceiver);
			break;
			case GOLD_PACK:
				BroadcastTarget.SendMessage("CONSUME_GOLD_PACK", SendMessageOptions.DontRequireReceiver);
			break;	
			case GEM_DEALER:
				BroadcastTarget.SendMessage("CONSUME_GEM_DEALER", SendMessageOptions.DontRequireReceiver);
			break;
			case GEM_MINE:
				BroadcastTarget.SendMessage("CONSUME_GEM_MINE", SendMessageOptions.DontRequireReceiver);
			break;
			case GOAT_OF_WALLSTREET:
				BroadcastTarget.SendMessage("CONSUME_GOAT_OF_WALLSTREET", SendMessageOptions.DontRequireReceiver);
			break;
		}			
		// Keeps draining leftovers, because each successful consume starts the next one until the
		// inventory's purchase list is empty.
		consumeInventory();
	}
	
	private static void OnProductPurchased(CEvent e)
	{
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);
		} else {
		}
		
		Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);	
		
		
	}

	
	private static void OnProductConsumed (CEvent e)
	{
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);
		} else {
		}
		Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);	
	}
	
	private static void OnBillingConnected(CEvent e)
	{
		BillingResult result = e.data as BillingResult;
		
		// Removed first so this handler runs once per setup.
		AndroidInAppPurchaseManager.instance.removeEventListener ("on_billing_setup_finished", OnBillingConnected);
		
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.instance.retrieveProducDetails ();
			// On failure no product details are requested, so _isInited stays false.
			AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		}
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);	
	}
	
	private static void OnRetriveProductsFinised(CEvent e)
	{
		BillingResult result = e.data as BillingResult;
		AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		
		// A failure leaves _isInited false, so a later init call repeats the whole setup.
		if(result.isSuccess) {
			_isInited = true;
			consumeInventory();
			
		} else {
		}
		
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);	
	}
	
	public static string getProductPrice(string SKU)
	{
		// Joins the price and the currency code with no separator, looking up the product details
		// once for each part.
		return (AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(SKU)).price.ToString() + (AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(SKU)).priceCurrencyCode;
	}
	
	public static void consumeInventory()
	{
		// Consumes only the first listed purchase; the rest follow one at a time as each consume
		// event arrives.
		if(AndroidInAppPurchaseManager.instance.inventory.purchases.Count>0) {
			consume(AndroidInAppPurchaseManager.instance.inventory.purchases[0].SKU);
		}
	}
}
