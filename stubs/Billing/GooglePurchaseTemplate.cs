// Stand-in for the billing plugin's purchase record: plain, the SKU bought.
public class GooglePurchaseTemplate {
	public string SKU;

	public GooglePurchaseTemplate (string sku) {
		SKU = sku;
	}
}
