/// <summary>
/// ギフトのモード
/// </summary>
internal enum MODE_GIFT : int {
	ADVENT = 0,	//!< アドベント
	BINGO = 1,	//!< ビンゴ
}
