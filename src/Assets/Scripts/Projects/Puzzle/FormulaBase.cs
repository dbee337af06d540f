/*
 * Shared base for the score formulas. The constructor stores the master data and user data
 * singletons, so both managers must exist before any formula is built. Setup loads the piece type,
 * category and running score that Calculate then reads. Only FormulaSpecialBonus gets its advent
 * multiplier loaded at construction.
 */
using System;
using UnityEngine;

/// <summary>
/// フォーミュラーのベースクラス
/// エンジニア対応必須
/// </summary>
public abstract class FormulaBase : Base.Object
{
	protected const int FLOAT_TO_INT_OFFSET = 1000;
	protected const float INT_TO_FLOAT_OFFSET = 0.001f;

	protected MasterDataManager	m_MasterDataManager;
	protected UserDataProxy		m_Proxy;
	protected PIECE_TYPE		m_Type;
	protected PIECE_CATEGORY	m_Category;
	protected double			m_CurrentScore;
	protected float				m_SpecialBonus;

	public FormulaBase()
	{
		m_MasterDataManager = MasterDataManager.instance;
		m_Proxy = UserDataManager.instance.Proxy;
		// Compares the exact runtime type, so a subclass of FormulaSpecialBonus would not get the
		// bonus loaded.
		if (GetType() == typeof(FormulaSpecialBonus))
		{
			SetupSpecialBonus();
		}
	}

	void SetupSpecialBonus()
	{
		ApiData.Advent adv = PuzzleDataManager.AdventData;
		if (adv != null)
		{
			// The stored integer is in thousandths, so 1500 becomes a 1.5 multiplier. With no
			// advent data the bonus stays 0.
			m_SpecialBonus = adv.specialBonus * INT_TO_FLOAT_OFFSET;
		}
	}

	public void Setup(PIECE_TYPE type, PIECE_CATEGORY cat, double currentScore)
	{
		m_Type = type;
		m_Category = cat;
		m_CurrentScore = currentScore;
	}

	public abstract double	Calculate();
	public abstract string	Dump();
}
