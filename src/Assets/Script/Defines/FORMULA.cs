/// <summary>
/// ピースを消した時に順に適用するスコア計算式（Formula + 名前のクラス）
/// </summary>
public enum FORMULA : int {
	/// <summary>
	/// Members take implicit values 0 to 5 in declaration order.
	/// </summary>
	FORMULA_PIECE,
	FORMULA_SCORE_PIECE,
	FORMULA_PIECE_COMBO,
	FORMULA_SPECIAL_BONUS,
	FORMULA_CHARACTER,
	FORMULA_CRITICAL,
}
