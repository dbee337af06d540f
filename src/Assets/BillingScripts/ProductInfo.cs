public class ProductInfo {

	/// <summary>
	/// 商品ID
	/// </summary>
	private string productId;

	/// <summary>
	/// 商品名
	/// </summary>
	private string title;

	/// <summary>
	/// 商品説明
	/// </summary>
	private string description;

	/// <summary>
	/// 価格
	/// </summary>
	private string price;

	/// <summary>
	/// 価格の地域（iOS）
	/// </summary>
	private string local;

	/// <summary>
	/// 購入済み（未消費）か
	/// </summary>
	private bool purchasedFlag;

	public ProductInfo(string productId, string title, string description, string price, string local, bool purchasedFlag) {
		this.productId = productId;
		this.title = title;
		this.description = description;
		this.price = price;
		this.local = local;
		this.purchasedFlag = purchasedFlag;
	}

	/// <summary>
	/// 商品ID
	/// </summary>
	public string getProductId() {
		return productId;
	}

	/// <summary>
	/// 購入済み（未消費）か
	/// </summary>
	public bool getPurchasedFlag() {
		return purchasedFlag;
	}
}
