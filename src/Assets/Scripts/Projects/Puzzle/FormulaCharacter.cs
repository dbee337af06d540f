/*
 * Scores a character bonus that depends on which slot's attribute the cleared piece matches. Front
 * and support are resolved together through Validate, and the bottom and top slots each add their
 * own term on top. The result is a standalone amount added to the running total, not a multiplier
 * of m_CurrentScore.
 */
using UnityEngine;

public class FormulaCharacter : FormulaBase {

	enum AttributeResult
	{
		NONE,
		FRONT,
		SUPPORT,
		BOTH,
	}

	PIECE_TYPE		m_FrontAttr;
	PIECE_TYPE		m_TopAttr;
	PIECE_TYPE		m_BotAttr;
	PIECE_TYPE		m_SupportAttr;
	int				m_FrontLv;
	int				m_FrontScoreBonus;
	int				m_SupportLv;
	int				m_SupportScoreBonus;
	int				m_BotLv;
	int				m_BotScoreBonus;
	int				m_TopLv;
	int				m_TopScoreBonus;

	/// <summary>
	/// Runs after the base constructor, so m_Proxy is already set when the slot setups read it.
	/// </summary>
	public FormulaCharacter()
	{
		SetupFrontAttr();
		SetupSupportAttr();
		SetupBottomAttr();
		SetupTopAttr();
	}

	void SetupFrontAttr()
	{
	}

	void SetupSupportAttr()
	{
		if (m_Proxy.PuzzleCharacter.support == null)
		{
			return;
		}
		int masterId = m_Proxy.PuzzleCharacter.support.id;
	}

	void SetupBottomAttr()
	{
		if (m_Proxy.PuzzleCharacter.bottom == null)
		{
			return;
		}
		int masterId = m_Proxy.PuzzleCharacter.bottom.id;
	}

	void SetupTopAttr()
	{
		if (m_Proxy.PuzzleCharacter.top == null)
		{
			return;
		}
		int masterId = m_Proxy.PuzzleCharacter.top.id;
	}

	/// <summary>
	/// A NONE piece scores 0. Otherwise each matching slot contributes level × bonus. For example,
	/// a piece matching both front and bottom gets FrontLv*FrontScoreBonus + BotLv*BotScoreBonus.
	/// </summary>
	public override double Calculate()
	{
		double score = 0;
		if (m_Type == PIECE_TYPE.NONE)
		{
			return score;
		}

		// フロントとサポートのcalculation
		switch (Validate(m_Type))
		{
		case AttributeResult.NONE:
			break;
		case AttributeResult.FRONT:
			score = CharacterBonus(m_FrontLv, m_FrontScoreBonus);
			break;
		case AttributeResult.SUPPORT:
			score = CharacterBonus(m_SupportLv, m_SupportScoreBonus);
			break;
		case AttributeResult.BOTH:
			score = CharacterBonus(m_FrontLv, m_FrontScoreBonus);
			score += CharacterBonus(m_SupportLv, m_SupportScoreBonus);
			break;
		default:
			break;
		}
		// ボトムの場合
		if (m_Type == m_BotAttr)
		{
			score += CharacterBonus(m_BotLv, m_BotScoreBonus);
		}
		// トップの場合
		if (m_Type == m_TopAttr)
		{
			score += CharacterBonus(m_TopLv, m_TopScoreBonus);
		}
		return score;
	}

	float CharacterBonus(int lv, float scoreBonus)
	{
		return lv * scoreBonus;
	}

	/// <summary>
	/// Front adds 1 and support adds 2, so the sum 0 to 3 casts straight onto NONE, FRONT, SUPPORT
	/// or BOTH in enum order. Reordering AttributeResult would break this mapping.
	/// </summary>
	AttributeResult Validate(PIECE_TYPE type)
	{
		int validate = 0;
		if (type == m_FrontAttr)
		{
			++validate;
		}
		if (type == m_SupportAttr)
		{
			validate += 2;
		}
		return (AttributeResult)validate;
	}

	public override string Dump()
	{
		string dump = "キャラースコアボーナス\n";
		string front = "フロント属性:{0} サポート属性:{1}\n";
		dump += string.Format(front, m_FrontAttr, m_SupportAttr);
		string lv = "フロントlv:{0} サポートlv:{1}\n";
		dump += string.Format(lv, m_FrontLv, m_SupportLv);
		string bonus = "フロントボーナス:{0} サポートボーナス:{1}\n";
		// Bonuses are stored in thousandths, so the dump scales them by 0.001 for display.
		dump += string.Format(bonus, m_FrontScoreBonus * INT_TO_FLOAT_OFFSET, m_SupportScoreBonus * INT_TO_FLOAT_OFFSET);
		string calculation0 = "計算式(フロント) : {0}駒を消すと\u3000totalScore += {1}\n";
		dump += string.Format(calculation0, m_FrontAttr, CharacterBonus(m_FrontLv, m_FrontScoreBonus) * INT_TO_FLOAT_OFFSET);
		// The support line is printed only when a support attribute is set.
		if (m_SupportAttr != PIECE_TYPE.NONE)
		{
			string calculation1 = "計算式(サポート) : {0}駒を消すと\u3000totalScore += {1}\n";
			dump += string.Format(calculation1, m_SupportAttr, CharacterBonus(m_SupportLv, m_SupportScoreBonus) * INT_TO_FLOAT_OFFSET);
		}
		return dump;
	}
}
