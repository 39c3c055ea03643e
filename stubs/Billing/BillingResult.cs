// Stand-in for the billing plugin's answer: plain, a Play billing response code, a message and the purchase concerned.
public class BillingResult {
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult (int response, string message, GooglePurchaseTemplate purchase = null) {
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess {
		get { return response == 0; }
	}
}
