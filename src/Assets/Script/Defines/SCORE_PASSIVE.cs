/// <summary>
/// スコア上昇系パッシブスキルの上昇先
/// </summary>
public enum SCORE_PASSIVE : int {
	NONE,              //!< 0:未設定
	SCORE_PERCENT_UP,  //!< 1:スコア倍率アップ
	SCORE_PIECE_UP,    //!< 2:sptスコアUPスキル
	TARGET_SCORE_DOWN  //!< 3:難易度減少「難易度は」減
}
