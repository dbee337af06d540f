using UnityEngine;

public class PurchaseResult : MonoBehaviour {

	/// <summary>
	/// 購入処理成功判定（真偽値）
	/// </summary>
	private bool isSuccess;

	/// <summary>
	/// 購入処理の結果メッセージ
	/// </summary>
	private string message;

	/// <summary>
	/// 購入処理の結果コード
	/// </summary>
	private int code;

	/// <summary>
	/// Purchaseの文字列
	/// </summary>
	private string receipt;

	/// <summary>
	/// 購入した商品ID
	/// </summary>
	private string productId;

	/// <summary>
	/// 購入日時
	/// </summary>
	private string date;

	/// <summary>
	/// Purchaseの署名文
	/// </summary>
	private string signature;

	public PurchaseResult(bool isSuccess, string message, int code, string receipt, string productId, string date, string signature) {

		this.productId = productId;
		this.isSuccess = isSuccess;
		this.message = message;
		this.code = code;
		this.receipt = receipt;
		this.date = date;
		this.signature = signature;

	}

	/// <summary>
	/// 購入処理成功判定（真偽値）
	/// </summary>
	/// <returns>The is success.</returns>
	public bool getIsSuccess() {
		return isSuccess;
	}

	/// <summary>
	/// 購入処理の結果メッセージ
	/// </summary>
	/// <returns>The message.</returns>
	public string getMessage() {
		return message;
	}

	/// <summary>
	/// 購入処理の結果コード
	/// </summary>
	/// <returns>The code.</returns>
	public int getCode() {
		return code;
	}

	/// <summary>
	/// Purchaseの文字列
	/// </summary>
	/// <returns>The receipt.</returns>
	public string getReceipt() {
		return receipt;
	}
	/// <summary>
	/// 購入した商品ID
	/// </summary>
	/// <returns>The product id.</returns>
	public string getProductId() {
		return productId;
	}

	/// <summary>
	/// 購入日時
	/// </summary>
	public string getDate() {
		return date;
	}

	/// <summary>
	/// Purchaseの署名文
	/// </summary>
	/// <returns>The signature.</returns>
	public string getSignature() {
		return signature;
	}
}
