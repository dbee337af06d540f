/// <summary>
/// 消費処理の結果（購入処理の結果と同じ内容）
/// </summary>
public class ConsumeResult : PurchaseResult {

	/// <summary>
	/// Every field passes through to PurchaseResult unchanged, so a consume result reads like a
	/// purchase result.
	/// </summary>
	public ConsumeResult(bool isSuccess, string message, int code, string receipt, string productId, string date, string signature)
		: base(isSuccess, message, code, receipt, productId, date, signature) {
	}
}
