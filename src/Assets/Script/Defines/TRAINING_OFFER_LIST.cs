/// <summary>
/// 特訓する依頼リスト種類定義
/// </summary>
public enum TRAINING_OFFER_LIST : int {
	FRIEND_LIST = 0,			//!< 相手に依頼する(特訓風景等を見る)
	SENDED_LIST = 1,			//!< 相手に依頼してる依頼
	RECPTION_LIST = 2,			//!< 相手から来た依頼
}
