/*
 * Adds a share of the running score that grows with the current combo: 10% for each started group
 * of 10 combos, up to 100%.
 */
using UnityEngine;

public class FormulaPieceCombo : FormulaBase {

	const float Combo_Phase = 10;
	const float Phase_ScorePlus = 0.1f;
	const float Max_ScorePlus = 1f;

	public FormulaPieceCombo()
	{
	}

	public override double Calculate ()
	{
		int combo = PuzzleManager.instance.ComboProcessor.Combo;
		if (combo == 0)
		{
			return 0;
		}
		// Dividing by the float phase and then truncating gives these results: combos 1 to 10 give
		// 0.1, 11 to 20 give 0.2, and 91 or more reach 1.0, which is also the cap.
		float plus = (int)((combo-1)/Combo_Phase)+1;
		plus *= Phase_ScorePlus;
		if (plus > Max_ScorePlus)
		{
			plus = Max_ScorePlus;
		}
		// The result is truncated to a whole number. A combo of 0 returns 0.
		return (int)(m_CurrentScore * plus);
	}

	public override string Dump()
	{
		return " 計算式 : ... \n";
	}
}
