/*
 * Gives a multiplier based on the highest combo count. The multiplier is 1.0 plus 0.003 per combo,
 * clamped to the range 1.0 to 1.4, and Calculate returns the current score times it.
 */
using UnityEngine;

public class FormulaCombo : FormulaBase {

	const float MIN_COMBO_PLUS = 1.0f;
	const float MAX_COMBO_PLUS = 1.4f;
	const float MUL_OFFSET_PER_COMBO = 0.003f;

	float m_ComboBonus;

	public FormulaCombo()
	{
	}

	public override double Calculate()
	{
		CalculateComboBonus();
		return m_CurrentScore * m_ComboBonus;
	}

	void CalculateComboBonus()
	{
		ComboProcess combo = PuzzleManager.instance.ComboProcessor;
		// For example, a max combo of 50 gives 50 × 0.003 + 1 = 1.15. From 134 combos up, the
		// value passes 1.4 and is clamped.
		m_ComboBonus = combo.Max * MUL_OFFSET_PER_COMBO + MIN_COMBO_PLUS;
		m_ComboBonus = Mathf.Clamp(m_ComboBonus, MIN_COMBO_PLUS, MAX_COMBO_PLUS);
	}

	public override string Dump()
	{
		CalculateComboBonus();
		string dump = "Combo:スコア計算最後に計算される\n";
		string bonus = "コンボボーナス倍率:{0}%\n";
		dump += string.Format("最大コンボ数:{0}", PuzzleManager.instance.ComboProcessor.Max);
		dump += string.Format(bonus, m_ComboBonus);
		dump += string.Format("計算式 : totalScore = totalScore * {0}\n", m_ComboBonus);
		return dump;
	}
}
