/// <summary>
/// ピース変換系スキルの項目
/// </summary>
public enum PIECE_CHANGE : int {
	/// <summary>
	/// The values are implicit, so NONE is 0 and ALL_VLINE_PIECE is 10.
	/// </summary>
	NONE,               //!< 0:未設定（該当無し）
	AREA_PIECE,
	COIN_PIECE,
	EXP_PIECE,
	HLINE_PIECE,
	LINE_PIECE,
	VLINE_PIECE,
	ALL_LINE_PIECE,
	ALL_AREA_PIECE,
	ALL_HLINE_PIECE,
	ALL_VLINE_PIECE,
}
