/// <summary>
/// ゲストランキングの種類
/// </summary>
public enum TYPE_EVENT_RANKING : int {
	TOTAL_POINT		= 1,	//!< 総得点
	HIGH_SCORE		= 2,	//!< 最高得点
	TOTAL_SCORE		= 3,	//!< スコアの合計
}
