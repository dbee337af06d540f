/// <summary>
/// 特訓する依頼のアクション種類定義
/// </summary>
public enum TRAINING_OFFER_ACTION : int {
	SEND_OFFER = 0,			//!< 相手に依頼する
	CANCEL_SENDED_OFFER = 1,	//!< 相手に依頼してる依頼を取り消し
	CANCEL_RECEIVED_OFFER = 2,	//!< 相手から来た依頼を拒否
	ACCEPT_OFFER = 3,			//!< 相手から来た依頼を承諾
}
