/*
 * Board-wide piece-change skills keyed by a piece category: the base class defaults to a
 * horizontal line, and the three subclasses fix the category to area, horizontal line or vertical
 * line. They also set m_SameDirectionLine so the direction is kept. The constructor registers
 * ChangePiece as the action run by Perform.
 */
using System;
using UnityEngine;
using DG.Tweening;
public class AllLinePiece : AttributionColor
{
	protected PIECE_CATEGORY m_Category;
	/// <summary>
	/// When false, RecheckCategoryForLine may swap a line category for a random direction; the
	/// subclasses set it true to keep theirs.
	/// </summary>
	protected bool m_SameDirectionLine;

	//--------------------------------------------------
	/// <summary>
	/// デフォルトカテゴリを横ラインにする.
	/// 横ライン以外は、サブクラスで指定してください..
	/// </summary>
	//--------------------------------------------------
	public AllLinePiece()
		: base()
	{
		m_Category = PIECE_CATEGORY.HLINE;
		//-----------------------------------------
		// アクションの設定.
		//-----------------------------------------
		m_SkillAction = this.ChangePiece;
	}

	void ChangePiece()
	{
	}

	//------------------------------------------
	/// <summary>
	/// HlineとVlineは、指定されたものに変える.
	/// </summary>
	//------------------------------------------
	void RecheckCategoryForLine()
	{
		// Only the two line categories are ever rerolled; any other category returns unchanged.
		if (m_Category != PIECE_CATEGORY.HLINE
			&& m_Category != PIECE_CATEGORY.VLINE)
			return;

		if (m_SameDirectionLine)
			return;

		// Range(0, 10) on ints yields 0 to 9, so values below 5 cover half of them: an even chance
		// of horizontal or vertical.
		m_Category = (UnityEngine.Random.Range(0, 10) < 5)
			? PIECE_CATEGORY.HLINE
			: PIECE_CATEGORY.VLINE;
	}
}

public class AllAreaPiece : AllLinePiece {
	public AllAreaPiece() 
		: base() {
		m_Category = PIECE_CATEGORY.AREA;
		m_SameDirectionLine = true;
	}
}

public class AllHlinePiece : AllLinePiece {
	public AllHlinePiece() 
		: base() {
		m_Category = PIECE_CATEGORY.HLINE;
		m_SameDirectionLine = true;
	}
}

public class AllVlinePiece : AllLinePiece {
	public AllVlinePiece() 
		: base() {
		m_Category = PIECE_CATEGORY.VLINE;
		m_SameDirectionLine = true;
	}
}
