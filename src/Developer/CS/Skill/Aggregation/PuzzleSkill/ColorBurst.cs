/*
 * Destroys every colour piece whose colour matches the owning character's attribute, drawing the
 * destruction above any cover that is not affected.
 */
using System.Collections.Generic;

using UnityEngine;

public class ColorBurst : AttributeBridge
{
	//--------------------------------------------------
	/// <summary>
	/// 所属キャラクターの属性色のピースを対象にする.
	/// </summary>
	//--------------------------------------------------
	public ColorBurst()
		: base()
	{
		//-----------------------------------------
		// アクションの設定.
		//-----------------------------------------
		m_SkillAction = this.RemoveAttributionColor;
	}

	void RemoveAttributionColor()
	{
		// The colour is looked up again from the hero when the skill fires.
		PrepareAttributeColor ();

		List<Vector2> targetIndexs = PuzzleManager.instance.Processor.GetBombAffectedPieces (new Vector2 (-1, -1), PIECE_CATEGORY.NORMAL, PIECE_TYPE.COLOR, m_AttributeColor, false, true);
		// The draw order is one above the order returned by CoverUnaffctedPiece, the same rule
		// HlineBurst uses.
		PieceUtils.DestroyPieceInList (targetIndexs, puzzleManager.SkillProcess.CoverUnaffctedPiece (true) + 1, true);
	}
}
