/*
 * Adds the part of the special bonus above 1×. With a 1.5 bonus, a score of 1000 gains 1500 − 1000
 * = 500. With no bonus loaded it returns 0.
 */
using UnityEngine;

public class FormulaSpecialBonus : FormulaBase {

	public FormulaSpecialBonus()
	{
	}

	public override double Calculate()
	{
		if (m_SpecialBonus <= 0f)
		{
			return 0;
		}
		return m_CurrentScore * m_SpecialBonus - m_CurrentScore;
	}

	public override string Dump()
	{
		// Uses whatever Setup last stored, so the printed value matches the most recent
		// calculation.
		return " 計算式 : totalScore += " + Calculate() + "\n";
	}
}
