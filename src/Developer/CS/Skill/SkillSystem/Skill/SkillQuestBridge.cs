/*
 * Quest skill base that plays the cut-in for cutinId and runs m_SkillAction once the cut-in
 * callback fires.
 */
using System;

using UnityEngine;
using DG.Tweening;

public class SkillQuestBridge : ActiveSkillBase
{
	protected System.Action m_SkillAction;

	public SkillQuestBridge()
	{
	}

	//---------------------------------------------
	/// <summary>
	/// カットイン再生後にスキルのアクションを実行.
	/// </summary>
	//---------------------------------------------
	public override void Perform()
	{
		// References are fetched again from the current PuzzleManager instance rather than relying
		// on those cached at construction.
		puzzleManager = PuzzleManager.instance;
		dungeon = puzzleManager.DungeonProcess;

		PuzzleManager.instance.SkillProcess.PlaySKillCutin(cutinId, () => {
			// A zero-delay DelayedCall moves the action into a tween callback instead of running
			// it inside the cut-in callback.
			DOVirtual.DelayedCall(0f, () => {
				// A skill without an action just plays its cut-in.
				if (m_SkillAction != null)
					m_SkillAction();
			});
		});
	}
}
