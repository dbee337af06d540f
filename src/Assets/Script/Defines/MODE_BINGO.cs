/// <summary>
/// ビンゴのモード
/// </summary>
public enum MODE_BINGO : int {
	NONE = 0,	//!< 通常
	RESULT = 1,	//!< 結果
}
