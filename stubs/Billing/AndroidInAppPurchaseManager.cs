// Stand-in for the Android store's billing plugin (AndroidInAppPurchaseManager): plain, no store; the user never pays unless a test calls TestPay.
using System.Collections.Generic;

public class AndroidInAppPurchaseManager : EventDispatcher {
	// Play billing response codes.
	private const int RESPONSE_OK = 0;
	private const int RESPONSE_USER_CANCELED = 1;
	private const int RESPONSE_ITEM_NOT_OWNED = 8;

	public AndroidInventory inventory = new AndroidInventory();
	private List<string> products = new List<string>();

	public static AndroidInAppPurchaseManager instance {
		get { return Singletone<AndroidInAppPurchaseManager>.instance; }
	}

	public void addProduct (string sku) {
		if (!products.Contains(sku)) products.Add(sku);
	}

	/// <summary>
	/// The key is ignored and setup always succeeds, unlike the real plugin, which connects to
	/// Google Play first.
	/// </summary>
	public void loadStore (string base64EncodedPublicKey) {
		answer("on_billing_setup_finished", new BillingResult(RESPONSE_OK, "Setup successful."));
	}

	public void retrieveProducDetails () {
		foreach (string sku in products) {
			inventory.details[sku] = new GoogleProductTemplate(sku);
		}
		answer("on_retrieve_produc_finished", new BillingResult(RESPONSE_OK, "Product details loaded."));
	}

	/// <summary>
	/// This always answers user-cancelled, where the real plugin opens Google Play's purchase flow.
	/// </summary>
	public void purchase (string sku) {
		answer("on_product_purchased", new BillingResult(RESPONSE_USER_CANCELED, "The user did not pay for " + sku + "."));
	}

	// Test only: the one way to get paid.
	public void TestPay (string sku) {
		GooglePurchaseTemplate bought = new GooglePurchaseTemplate(sku);
		inventory.purchases.Add(bought);
		answer("on_product_purchased", new BillingResult(RESPONSE_OK, "Purchase successful.", bought));
	}

	public void consume (string sku) {
		GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == sku);
		if (owned == null) {
			answer("on_product_consumed", new BillingResult(RESPONSE_ITEM_NOT_OWNED, "Item not owned: " + sku + "."));
			return;
		}
		inventory.purchases.Remove(owned);
		answer("on_product_consumed", new BillingResult(RESPONSE_OK, "Consume successful.", owned));
	}
}
