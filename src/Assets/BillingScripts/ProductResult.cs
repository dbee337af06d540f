using System.Collections.Generic;
using UnityEngine;

public class ProductResult : MonoBehaviour {

	/// <summary>
	///  	アイテム情報取得処理成功判定（真偽値）
	/// </summary>
	private bool isSuccess;
	/// <summary>
	/// 	アイテム情報取得処理の結果メッセージ
	/// </summary>
	private string message;
	/// <summary>
	///アイテム情報取得処理の結果コード
	/// </summary>
	private int code;
	/// <summary>
	/// アイテム情報
	/// </summary> 
	private List<ProductInfo> productInfo = new List<ProductInfo>();

	public ProductResult(bool isSuccess, string message, int code, List<ProductInfo> productInfo) {
		this.isSuccess = isSuccess;
		this.message = message;
		this.code = code;
		this.productInfo = productInfo;
	}

	/// <summary>
	/// 	アイテム情報取得処理成功判定（真偽値）
	/// </summary>
	/// <returns>The is success.</returns>
	public bool getIsSuccess() {
		return isSuccess;
	}

	/// <summary>
	/// 	アイテム情報取得処理の結果メッセージ
	/// </summary>
	/// <returns>The message.</returns>
	public string getMessage() {
		return message;
	}

	/// <summary>
	/// アイテム情報取得処理の結果コード
	/// </summary>
	/// <returns>The code.</returns>
	public int getCode() {
		return code;
	}

	/// <summary>
	/// アイテム情報
	/// </summary>
	/// <returns>The product info.</returns>
	public List<ProductInfo> getProductInfo() {
		return productInfo;
	}
}
