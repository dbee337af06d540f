/*
 * Keeps the puzzle score as a raw long in thousandths and shows it through a number label. The
 * formula chain is built lazily on the first AddScore. Each AddScore runs every formula in list
 * order, feeding each one the sum so far, and adds the final sum. ScoreUpByPassiveSkill and
 * FinalScore replace the score with one separate formula's result. Both do nothing until AddScore
 * has loaded the formulas.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreProcess : MonoBehaviour {

	const float LONG_TO_INT_OFFSET = 0.001f;

	public NumberManager ScoreLabel;
	public NumberManager TargetLabel;
	
	long						m_Score;

	List<FormulaBase>			m_ScoreFormulas;
	FormulaPassive				m_FormulaPassive;
	FormulaCombo				m_FormulaCombo;
	FormulaPlayer				m_FormulaPlayer;

	int m_FormulaCount;

	/// <summary>
	/// Divides the raw score by 1000 and truncates, so a raw 100000 displays as 100.
	/// </summary>
	public int Score
	{
		get
		{
			return (int)(m_Score * LONG_TO_INT_OFFSET);
		}
	}

	public long Total
	{
		get
		{
			return m_Score;
		}
	}

	/// CALLBACK

	void Awake()
	{
		m_Score = 0;
		WriteScore();
		WriteTargetScore();
	}

	/// <summary>
	/// The passive, combo and player formulas are kept outside the list, so AddScore does not run
	/// them.
	/// </summary>
	void LoadFormulas()
	{
		FormulaFactory factory = new FormulaFactory();
		m_ScoreFormulas = factory.CreateFormulas();
		m_FormulaCount = m_ScoreFormulas.Count;
		factory = null;
		m_FormulaPassive = new FormulaPassive();
		m_FormulaCombo = new FormulaCombo();
		m_FormulaPlayer = new FormulaPlayer();
	}

	public void AddScore(PIECE_TYPE type, PIECE_CATEGORY cat)
	{
		if (m_ScoreFormulas == null)
		{
			LoadFormulas();
		}
		double score = 0;
		// The first formula gets 0 as its current score. Each later one sees the sum of the
		// results before it, so the list order changes the result.
		for (int i = 0; i < m_FormulaCount; ++i)
		{
			m_ScoreFormulas[i].Setup(type, cat, score);
			score += m_ScoreFormulas[i].Calculate();
		}
		AddScore((long)score);
	}

	// ミッション失敗によるスコアアップの計算
	public void ScoreUpByPassiveSkill()
	{
		if (m_ScoreFormulas == null)
		{
			return;
		}
		// Passes the raw score, so a raw 500000 with a 20% rate becomes 600000.
		m_FormulaPassive.Setup(PIECE_TYPE.NONE, PIECE_CATEGORY.NORMAL, m_Score);
		OverrideScore((long)m_FormulaPassive.Calculate());
	}

	// 消して終了時の最後のスコアアップ計算
	public void FinalScore()
	{
		if (m_ScoreFormulas == null)
		{
			return;
		}
		// A user bonus of zero or less leaves the score as it is.
		m_FormulaPlayer.Setup(PIECE_TYPE.NONE, PIECE_CATEGORY.NORMAL, m_Score);
		OverrideScore((long)m_FormulaPlayer.Calculate());
	}

	/// <summary>
	/// Sets the raw score to 10000, which shows as 10.
	/// </summary>
	public void SetHighScore()
	{
		m_Score = 10000;
		WriteScore();
	}

	void AddScore(long point)
	{
		m_Score += point;
		WriteScore();
	}

	void OverrideScore(long point)
	{
		m_Score = point;
		WriteScore();
	}

	void WriteScore()
	{
		ScoreLabel.Value = Score;
	}

	void WriteTargetScore()
	{
		// Writes 10000 straight to the label without the thousandths scaling used for the score.
		TargetLabel.Value = 10000;
	}

	public void ShowDetail()
	{
	}

	public void TargetScoreDownBySkill(float downPercent)
	{
	}

	public void HideScoreUI()
	{
		// Hides the parent object of the score label.
		ScoreLabel.transform.parent.gameObject.SetActive(false);
	}
}
