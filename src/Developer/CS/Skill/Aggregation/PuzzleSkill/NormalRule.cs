/*
 * Perform is overridden with an empty body, so FeverRule is never reached through it.
 */
using UnityEngine;
using DG.Tweening;

public class NormalRule : SkillBridge
{
	public NormalRule()
		: base()
	{
		//--------------------------------
		// アクションの設定.
		//--------------------------------
		m_SkillAction = this.FeverRule;
	}

	void FeverRule()
	{
	}

	public override void Perform (NoParameterDel onSkillOver)
	{
	}
}
