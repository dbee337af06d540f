/*
 * Holds a purchased product's ID, its receipt string and an Android signature, all fixed at
 * construction and read back through getters.
 */
using UnityEngine;

public class ReceiptInfo : MonoBehaviour {
	/// <summary>
	///　購入した商品ID
	/// </summary>
	private string productId;
	/// <summary>
	///Purchaseの文字列
	/// </summary>
	private string receipt;
	/// <summary>
	///Android : Purchaseの署名文
	/// </summary>
	private string signature;

	public ReceiptInfo(string productId, string receipt, string signature) {
		this.productId = productId;
		this.receipt = receipt;
		this.signature = signature;
	}

	public string getProductId() {
		return productId;
	}

	public string getReceipt() {
		return receipt;
	}

	/// <summary>
	/// Returns the signature stored by the constructor, the Android part of the receipt data.
	/// </summary>
	public string getSignatureAndroid() {
		return signature;
	}

	public string getSignatureIOS() {
		return productId;
	}
}
