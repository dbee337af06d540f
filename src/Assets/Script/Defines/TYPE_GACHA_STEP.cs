/// <summary>
/// ガシャ実行方法の種類
/// </summary>
public enum TYPE_GACHA_STEP : int {
	NOMAL = 0,	//!< 通常
	LOOP = 11,	//!< ループ演出
	UP_LEAVE = 12,	//!< 上演出後に様子見
}
