/*
 * Line bursts pick random board origins and ask the puzzle processor which pieces each category in
 * m_Categories affects from each origin. They then destroy the union, drawn above any cover that
 * is not affected. Subclasses change m_Categories and m_ExistCheckAction to get vertical, cross
 * and diagonal bursts.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class HlineBurst : SkillPuzzleBridge
{
	protected List<PIECE_CATEGORY> m_Categories;
	/// <summary>
	/// Decides whether a candidate origin clashes with those already picked; the default demands
	/// distinct rows.
	/// </summary>
	protected Func<Vector2, List<Vector2>, bool> m_ExistCheckAction;

	// ランダムな視点から横列だめーじ
	public HlineBurst()
		: base () 
	{
		m_ExistCheckAction = this.IsRowExists;
		m_Categories = new List<PIECE_CATEGORY> ();
		m_Categories.Add (PIECE_CATEGORY.HLINE);

		m_SkillAction = this.LinesBurst;
	}

	// 横爆破発動
	void LinesBurst()
	{
		var randIndexs = GetRandomIndexs ();
		
		// foreach evaluates randIndexs once, so reassigning it inside the loop does not extend the
		// iteration: only the original random origins are expanded.
		foreach( var index in randIndexs )
		{
			foreach(var categeory in m_Categories )
			{
				var skillAffectPieces = puzzleManager.Processor.GetBombAffectedPieces( index, categeory, PIECE_TYPE.NONE, PIECE_TYPE.NONE, false, false );
				// Union keeps the origins plus each newly affected cell, and Distinct drops
				// repeats across categories and origins.
				randIndexs = randIndexs.Union ( skillAffectPieces ).Distinct ().ToList ();
			}
		}

		// 影響をうけないcoverがあったらその上に配置する.
		int order = puzzleManager.SkillProcess.CoverUnaffctedPiece (true);

		// The pre-increment draws the destroyed pieces one order above the value the cover step
		// returned.
		PieceUtils.DestroyPieceInList ( randIndexs, ++order ,true);
	}

	// ランダムな個数分のパネルを取得します。
	List<Vector2> GetRandomIndexs()
	{
		var list = new List<Vector2>();

		// A diagonal burst ignores skillValue and uses one origin at the board centre, e.g. 7
		// columns and 9 rows give (3, 4) by integer division.
		if (m_Categories.Contains(PIECE_CATEGORY.DIAGONAL))
		{
			int X = PuzzleDataManager.MaxColumn / 2;
			int Y = PuzzleDataManager.MaxRow / 2;
			list.Add(new Vector2(X,Y));
			return list;
		}
		
		// skillValue sets how many origins are drawn; each new draw is repeated until
		// m_ExistCheckAction finds no clash with earlier picks.
		for (int i = 0; i < skillValue; i++) {
			var tempIndex = PieceUtils.GetRandomIndex();
			
			if (list.Count > 0){
				while( m_ExistCheckAction( tempIndex, list ) )
					tempIndex = PieceUtils.GetRandomIndex();
				list.Add( tempIndex );
			}else{

				list.Add ( tempIndex );	
			}
		}
		
		return list;
	}	

	// indexおなじ列があるかチェック
	bool IsRowExists( Vector2 index, List<Vector2> list )
	{
		// Rows are compared on the truncated y component.
		int chkIndex = list.FindIndex( x => (int)x.y == (int)index.y );

		return (chkIndex >= 0); 
	}
}
