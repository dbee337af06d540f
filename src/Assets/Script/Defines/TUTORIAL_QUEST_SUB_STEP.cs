public enum TUTORIAL_QUEST_SUB_STEP : int {
	NONE,
	// メイン、ニュースなど
	SEQUENCE1,
	// 挫折パーティ選択・引退確認など
	SEQUENCE2,
	// 結果後メイン
	SEQUENCE3,
	// ガシャ引き
	SEQUENCE4,
	// 結果後メイン
	SEQUENCE5,
	// パーディ選択
	SEQUENCE6
}
