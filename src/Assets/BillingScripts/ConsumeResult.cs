public class ConsumeResult {

	/// <summary>
	/// 消費処理成功判定（真偽値）
	/// </summary>
	private bool isSuccess;

	/// <summary>
	/// 消費処理の結果メッセージ
	/// </summary>
	private string message;

	/// <summary>
	/// 消費処理の結果コード
	/// </summary>
	private int code;

	/// <summary>
	/// Purchaseの文字列
	/// </summary>
	private string receipt;

	/// <summary>
	/// 消費した商品ID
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

	public ConsumeResult(bool isSuccess, string message, int code, string receipt, string productId, string date, string signature) {
		this.isSuccess = isSuccess;
		this.message = message;
		this.code = code;
		this.receipt = receipt;
		this.productId = productId;
		this.date = date;
		this.signature = signature;
	}

	/// <summary>
	/// 消費処理成功判定（真偽値）
	/// </summary>
	public bool getIsSuccess() {
		return isSuccess;
	}

	/// <summary>
	/// 消費処理の結果メッセージ
	/// </summary>
	public string getMessage() {
		return message;
	}

	/// <summary>
	/// 消費処理の結果コード
	/// </summary>
	public int getCode() {
		return code;
	}
}
