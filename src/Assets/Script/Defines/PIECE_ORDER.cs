/// <summary>
/// ピースの（落下移動の）順番を定義したリスト
/// </summary>
public enum PIECE_ORDER : int {
	NONE,           //!< 0:対象外
	SOURCE,         //!< 1:移動元
	DESTINATION,    //!< 2:移動先
}
