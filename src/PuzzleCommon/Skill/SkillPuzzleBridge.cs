/*
 * Runs a skill through its cutin. Perform locks puzzle input and plays the skill's cutin, and only
 * once that cutin finishes does the skill action run, with the cover hidden
 * SKILL_COVER_HIDING_TIME seconds later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class SkillPuzzleBridge : ActiveSkillBase 
{
	const int TIME_ADDITION_BY_SKILL = 2; // スキルゲージ回復後、何秒の時間を与えるか
	protected System.Action m_SkillAction;
	public const float SKILL_COVER_HIDING_TIME = 1f;
	
	public SkillPuzzleBridge()
	{
		
	}
	
	public override void Perform()
	{
		puzzleManager = PuzzleManager.instance;
		dungeon = puzzleManager.DungeonProcess;
		
		puzzleManager.InputManager.Lock();
		
		// The true arguments make both DOTween delays ignore Unity's time scale.
		puzzleManager.SkillProcess.PlaySKillCutin(cutinId
			,() => {
				//割と色々すぐ終わる
				DOVirtual.DelayedCall(0f, ()=>{
					if(m_SkillAction != null)
					{
						m_SkillAction();
					}
					PieceUtils.HideHint();
				},true);
				
				DOVirtual.DelayedCall(SKILL_COVER_HIDING_TIME, ()=>{
					HideCover();
				},true);
			});
		
		
	}
	
	protected void HideCover()
	{
		puzzleManager.SkillProcess.CoverUnaffctedPiece(false);
	}
	
	protected bool IsIndexExists(Vector2 index, List<Vector2> list)
	{
		var comp = new Predicate<UnityEngine.Vector2>(x => { return x == index;});
		return list.FindIndex(comp) >= 0;
	}
}
