/*
 * Turns a random set of board pieces into the category held in m_Category. The constructor binds
 * ChangeCategory as the skill action. ChangeCategory draws skillValue distinct cells that are not
 * treasure or COLOR pieces. It lifts each found piece above any cover, and bombs stay unchanged.
 * For every other piece it defers the category switch and the draw-order reset into a
 * SkillAffection callback. For line categories each callback may first re-roll the direction.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class CategoryBridge : SkillPuzzleBridge
{
	/// <summary>
	/// Target category for the conversion; for HLINE or VLINE it is overwritten by each re-roll, so
	/// later callbacks start from the last rolled direction.
	/// </summary>
	protected PIECE_CATEGORY m_Category;
	/// <summary>
	/// When true, every piece keeps the line direction set in m_Category instead of a per-piece
	/// random one.
	/// </summary>
	protected bool m_SameDirectionLine;

	//---------------------------------
	/// <summary>
	/// デフォルトカテゴリを通常ににする.
	/// 通常以外はサブクラスで指定してください
	/// </summary>
	//---------------------------------
	public CategoryBridge()
		: base()
	{
		m_SkillAction = this.ChangeCategory;
	}
				
	//---------------------------------
	/// <summary>
	/// カテゴリ変換.
	/// </summary>
	//---------------------------------
	void ChangeCategory()
	{
		List<Vector2> randIndexs = GetNormalCategoryRandomIndexs ();

		// 影響をうけないcoverがあったらその上に配置する.
		int order = puzzleManager.SkillProcess.CoverUnaffctedPiece (true);

		for (int i = 0, icnt = randIndexs.Count; i < icnt; ++i) {
			var obj = PieceUtils.GetObjectFromList (randIndexs [i]);
			if (obj == null)
				continue;

			Piece piece = obj.GetComponent<Piece>();
			// Pre-increment stacks each piece one step above the previous one and above the order
			// returned for the unaffected cover.
			piece.ChangeDrawOrder ( ++order );

			// ボムに影響を受けなくするように修正.
			if (piece.IsBomb)
				continue;

			// The category is read inside the callback, after RecheckCategoryForLine, so each
			// piece can get its own freshly rolled direction.
			piece.SkillAffection (() => {
				RecheckCategoryForLine ();
				piece.ChangeCategory (m_Category);
				piece.ChangeDrawOrder ( Piece.DEFAULT_DRAW_ORDER );
			});
		}
	}


	//------------------------------------------
	/// <summary>
	/// HlineとVlineは、指定されたものに変える.
	/// </summary>
	//------------------------------------------
	void RecheckCategoryForLine()
	{
		if (m_Category != PIECE_CATEGORY.HLINE
			&& m_Category != PIECE_CATEGORY.VLINE)
			return;

		if (m_SameDirectionLine)
			return;

		// Range(0, 10) yields 0 to 9, so 0 to 4 give HLINE and 5 to 9 give VLINE, an even split.
		m_Category = (UnityEngine.Random.Range(0, 10) < 5)
			? PIECE_CATEGORY.HLINE
			: PIECE_CATEGORY.VLINE;
	}

	//------------------------------------------
	/// <summary>
	/// カテゴリを通常のピースに指定した個数分を抽選します. 
	/// 通常のピースというのは、NORMALかつアトリビュートカラー以下しか受け付けません.
	/// </summary>
	/// <returns>The indexs.</returns>
	//------------------------------------------
	List<Vector2> GetNormalCategoryRandomIndexs()
	{
		var list = new List<Vector2>();

		for ( int i = 0; i < skillValue; i++ ) {
			var tempIndex = PieceUtils.GetRandomIndex();
			
			if (list.Count > 0){
				// After the first pick a candidate is redrawn until it is both unused and not
				// skipped; the first pick only needs the skip test.
				while( IsIndexExists( tempIndex, list ) || IsSkipIndex( tempIndex ) )
					tempIndex = PieceUtils.GetRandomIndex();
				list.Add( tempIndex );
			}else{
				while( IsSkipIndex( tempIndex ) )
					tempIndex = PieceUtils.GetRandomIndex();
				list.Add ( tempIndex );	
			}
		}
	
		return list;
	}

	/// <summary>
	/// カテゴリ変更時に飛ばすかどうか.
	/// </summary>
	/// <returns><c>true</c> if this instance is skip index the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	bool IsSkipIndex(Vector2 index)
	{
		var target = PieceUtils.GetObjectFromList( index );

		// An empty cell or an object without a Piece is not skipped, so it can be picked and
		// ChangeCategory then passes over it.
		if (target == null)
			return false;

		var piece = target.GetComponent<Piece>();

		if (piece == null)
			return false;

		if (piece.IsTreasure)
			return true;

		if (piece.PieceType == PIECE_TYPE.COLOR)
			return true;

		return false;
	}
}
