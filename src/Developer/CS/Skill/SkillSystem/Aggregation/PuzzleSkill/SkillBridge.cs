/*
 * Base class for puzzle-side skills: subclass constructors assign m_SkillAction, and Perform runs
 * it at once. It also provides an exact-cell duplicate test and a time bonus reduced by
 * intimidation data for the player's position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class SkillBridge : SkillBase
{
	// メンバー
	protected System.Action m_SkillAction;
	/// <summary>
	/// Base time bonus before position-dependent intimidation losses are subtracted.
	/// </summary>
	const int TIME_ADDITION_BY_SKILL = 2;

	public SkillBridge ()
	{		
	}
		
	public override void Perform(NoParameterDel onSkillOver)
	{
		// A subclass that never assigns the action makes this call throw a NullReferenceException.
		m_SkillAction();
	}
		
	protected void HideCover(){
	}
	
	// 指定したindexが存在しているか.
	protected bool IsIndexExists( Vector2 index, List<Vector2> list )
	{
		int chkIndex = list.FindIndex( x => x == index );
		
		return (chkIndex >= 0);
	}

	//----------------------------------
	/// <summary>
	/// スキルにより時間加算をおこないます.
	/// </summary>
	//----------------------------------
	protected void TimeAdd()
	{
		// スキルの基準値.
		int timeAdd = TIME_ADDITION_BY_SKILL;

		// 威圧データがあれば位置に応じて減算.
		ApiData.Intimidation data = PuzzleDataManager.IntimidationData;

		if (data != null) {
			if (data.time_loss != null) {
				// TOP and BOTTOM have their own losses, and every other position uses front; e.g.
				// a top loss of 1 turns the base 2 into 1, and the value is not clamped.
				switch ((AvatarPosition)m_PlayerIndex) {
				case AvatarPosition.TOP:
					timeAdd -= data.time_loss.top;
					break;
				
				case AvatarPosition.BOTTOM:
					timeAdd -= data.time_loss.bottom;
					break;
				
				default:
					timeAdd -= data.time_loss.front;
					break;
				}
			}
		}

		m_PuzzleManager.TimeProcessor.TimeAddition (timeAdd);
	}
}
