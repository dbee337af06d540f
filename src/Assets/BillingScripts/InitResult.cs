using System.Collections.Generic;

public class InitResult {

	/// <summary>
	/// 初期化処理成功判定（真偽値）
	/// </summary>
	private bool isSuccess;

	/// <summary>
	/// 初期化処理の結果メッセージ
	/// </summary>
	private string message;

	/// <summary>
	/// 初期化処理の結果コード
	/// </summary>
	private int code;

	/// <summary>
	/// 未消費（サーバ未反映）の購入があるか
	/// </summary>
	private bool unReflectionFlag;

	/// <summary>
	/// 未消費の購入情報
	/// </summary>
	private List<ReceiptInfo> receiptInfoList;

	public InitResult(bool isSuccess, string message, int code, bool unReflectionFlag, List<ReceiptInfo> receiptInfoList) {
		this.isSuccess = isSuccess;
		this.message = message;
		this.code = code;
		this.unReflectionFlag = unReflectionFlag;
		this.receiptInfoList = receiptInfoList;
	}

	/// <summary>
	/// 初期化処理成功判定（真偽値）
	/// </summary>
	public bool getIsSuccess() {
		return isSuccess;
	}

	/// <summary>
	/// 初期化処理の結果メッセージ
	/// </summary>
	public string getMessage() {
		return message;
	}

	/// <summary>
	/// 初期化処理の結果コード
	/// </summary>
	public int getCode() {
		return code;
	}

	/// <summary>
	/// 未消費（サーバ未反映）の購入があるか
	/// </summary>
	public bool getUnReflectionFlag() {
		return unReflectionFlag;
	}

	/// <summary>
	/// 未消費の購入情報
	/// </summary>
	public List<ReceiptInfo> getReceiptInfoList() {
		return receiptInfoList;
	}
}
