/*
 * Multiplies the given score by the passive score-up rate taken from the puzzle data manager when
 * the formula is built.
 */
using UnityEngine;

/// <summary>
/// パッシブスコアアップ
/// 制限時間を超えたとき発動する
/// </summary>
public class FormulaPassive : FormulaBase {

	int m_ScoreUpPercent;
	float m_ScoreUpValue;

	public FormulaPassive()
	{
		m_ScoreUpPercent = PuzzleManager.instance.DataManager.ScoreUpPercent;
		// A percent of 20 gives 0.2 + 1 = 1.2, so Calculate returns 120% of the score it was
		// given.
		m_ScoreUpValue = (float)(m_ScoreUpPercent * 0.01) + 1f;
	}

	public override double Calculate()
	{
		return m_CurrentScore * m_ScoreUpValue;
	}

	public override string Dump()
	{
		string dump = "Passive:タイムアップ時に発動する\n";
		string PercentFmt = "スコアアップ率:{0}%\n";
		dump += string.Format(PercentFmt, m_ScoreUpPercent);
		dump += string.Format("計算式 : totalScore += totalScore * {0}\n", m_ScoreUpValue);
		return dump;
	}
}
