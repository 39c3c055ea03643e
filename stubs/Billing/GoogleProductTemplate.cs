// Stand-in for the billing plugin's product details: plain, no store, so no price (0) and no currency code.
public class GoogleProductTemplate {
	public string SKU;
	public float price;
	public string priceCurrencyCode;

	public GoogleProductTemplate (string sku) {
		SKU = sku;
	}
}
