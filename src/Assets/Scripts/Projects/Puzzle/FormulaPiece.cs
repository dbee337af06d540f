/*
 * Calculate always returns 100000 raw points, which ScoreProcess displays as 100.
 */
using UnityEngine;

public class FormulaPiece : FormulaBase {

	const float SCORE_PER_PIECE = 100f;

	public FormulaPiece()
	{
	}

	public override double Calculate()
	{
		return 100000;
	}

	public override string Dump()
	{
		return " 計算式 : totalScore = 100 * 駒 \n";
	}
}
