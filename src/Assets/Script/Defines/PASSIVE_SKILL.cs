/// <summary>
/// パッシブスキルの種類
/// </summary>
public enum PASSIVE_SKILL : int {
	NONE,           //!< 0:未設定
	TIME_PASSIVE,   //!< 1:時間上昇系
	SCORE_PASSIVE,  //!< 2:スコア上昇系
	COIN_PASSIVE,   //!< 3:コイン上昇系
	EXP_PASSIVE,    //!< 4:EXP上昇系
	INCIDENCE_PASSIVE //!< 5:発生率上昇系
}
