// Stand-in for the billing plugin's inventory: plain, owned purchases and the loaded product details.
using System.Collections.Generic;

public class AndroidInventory {
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
	internal Dictionary<string, GoogleProductTemplate> details = new Dictionary<string, GoogleProductTemplate>();

	// null until the product's details are loaded.
	public GoogleProductTemplate GetProductDetails (string sku) {
		GoogleProductTemplate product;
		details.TryGetValue(sku, out product);
		return product;
	}
}
