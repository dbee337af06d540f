/// <summary>
/// オファーリストのボタンから送るアクション定義（TRAINING_OFFER_ACTION の値）
/// </summary>
public static class REQUEST_OFFER
{
	/// <summary>
	/// These constants copy TRAINING_OFFER_ACTION values as ints, so they can be used where an int
	/// is needed, such as in switch cases.
	/// </summary>
	public static class SET
	{
		public const int SEND = (int)TRAINING_OFFER_ACTION.SEND_OFFER;				//!< オファーを出す
		public const int CANSEL = (int)TRAINING_OFFER_ACTION.CANCEL_SENDED_OFFER;	//!< 出したオファーを取り下げる
		public const int CANCEL = (int)TRAINING_OFFER_ACTION.CANCEL_RECEIVED_OFFER;	//!< 来たオファーを断る
		public const int ACCEPT = (int)TRAINING_OFFER_ACTION.ACCEPT_OFFER;			//!< 来たオファーを受ける
	}
}
