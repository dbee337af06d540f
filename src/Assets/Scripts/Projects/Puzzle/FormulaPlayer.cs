/*
 * Applies the user's score bonus, which is stored in thousandths, as a multiplier on the given
 * score.
 */
using UnityEngine;
using MasterData;

public class FormulaPlayer : FormulaBase {

	public FormulaPlayer()
	{
	}

	public override double Calculate()
	{
		// A bonus of zero or less returns the score unchanged. For example, a bonus of 1200 gives
		// score × 1.2.
		if (m_Proxy.PuzzleUser.score_bonus <= 0)
		{
			return m_CurrentScore;
		}
		return m_Proxy.PuzzleUser.score_bonus * m_CurrentScore * INT_TO_FLOAT_OFFSET;
	}

	public override string Dump()
	{
		string dump = "Playerスコアボーナス\n";
		string level = "{0}のスコアボーナス:{1}\n";
		string calc = " 計算式 : totalScore *= {0}\n";
		float bonus = m_Proxy.PuzzleUser.score_bonus * INT_TO_FLOAT_OFFSET;
		dump += string.Format(level, m_Proxy.UserInfoData.level, bonus);
		dump += string.Format(calc, bonus);
		return dump;
	}
}
