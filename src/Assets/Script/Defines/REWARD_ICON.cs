/// <summary>
/// Rewardの種類
/// </summary> 
public enum REWARD_ICON {
	// 定義値をサーバー帳票と合わせること
	COIN			= 0,		//!< コイン
	DIAMOND		= 1,		//!< ダイヤモンド
	HEART			= 2,		//!< ハート
	EVENT			= 3,		//!< イベントポイント
}
