/// <summary>
/// スキルの種類
/// </summary>
public enum SKILL : int {
	NONE,               //!< 0:未設定
	RANDOM_BURST,       //!< 1:リズム・コンビネーション
	COLOR_CHANGE,       //!< 2:虹色転生
	PIECE_CHANGE,       //!< 3:高値丸投げ
	ADDITIVE,           //!< 4:アポーン
	FEVER,				//!< 5:フィーバー
	COLOR_PIECE_CHANGE,		//!< 6:色チェンジ（ピース）
	COLOR_CHANGE_MULTIPLE	//!< 7:複数色チェンジ
}
