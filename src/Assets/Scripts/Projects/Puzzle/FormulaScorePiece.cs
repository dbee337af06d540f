/*
 * Returns the running score again for score-category pieces and 0 otherwise. When added to the
 * running sum, this doubles the total for a score piece.
 */
using UnityEngine;

public class FormulaScorePiece : FormulaBase {

	public FormulaScorePiece()
	{
	}

	public override double Calculate()
	{
		if (m_Category != PIECE_CATEGORY.SCORE)
		{
			return 0;
		}
		return m_CurrentScore;
	}

	public override string Dump()
	{
		return " 計算式 : スコア駒を消すと totalScore が2倍 \n";
	}
}
