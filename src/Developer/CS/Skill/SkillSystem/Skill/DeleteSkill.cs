/*
 * Holds skills that recolor pieces, plus one whose action does nothing. AttributionColor resolves
 * the attribute color and counts the eligible cells. It then picks up to skillValue of them, each
 * a normal piece not already that color. Each pick's recolor, draw-order reset and match check run
 * in a SkillAffection callback. ColorBomb reuses that path with COLOR as the target color, which
 * admits any non-treasure piece. PieceColorChangeAll scans the board and converts every piece of
 * targetAttribute. PieceGreenChangeAll sets that target to GREEN.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class EmptyPuzzleSkill : AttributeBridge
{
	public EmptyPuzzleSkill()
		: base () 
	{
		// The empty delegate lets the skill run without touching the board.
		m_SkillAction = delegate {
		};
	}
}

public class AttributionColor : AttributeBridge
{
	//--------------------------------------------------
	/// <summary>
	/// 所属キャラクターのアトリビュートの色に対象の色を変化させます.
	/// </summary>
	//--------------------------------------------------
	public AttributionColor()
		: base()
	{
		//-----------------------------------------
		// アクションの設定.
		//-----------------------------------------
		m_SkillAction = this.ChangePieceColor;
	}
			
	private void ChangePieceColor()
	{
		// It must run before selection, because IsAttributionIncluded and IsNormalPiece both read
		// m_AttributeColor.
		PrepareAttributeColor ();

		// 影響をうけないcoverがあったらその上に配置する.
		int order = puzzleManager.SkillProcess.CoverUnaffctedPiece (true);

		var randIndexs = GetAttributionExcludedIndexs ();

		for ( int i = 0, icnt = randIndexs.Count; i < icnt; ++i ) {
			var obj = PieceUtils.GetObjectFromList( randIndexs[i] );

			if (obj == null)
				continue;
			
			Piece piece = obj.GetComponent<Piece>();
			piece.ChangeDrawOrder ( ++order );
			
			piece.SkillAffection (() => {

				piece.SetPieceType (m_AttributeColor);

				piece.ChangeDrawOrder ( Piece.DEFAULT_DRAW_ORDER );

				PuzzleManager.instance.MatchProcessor.PieceMatchProcess(piece);
			});
		}
	}

	//------------------------------------------
	/// <summary>
	/// 対象のランダムなピースのIndexを配列で返します.
	/// </summary>
	/// <returns>The random index.</returns>
	//------------------------------------------
	protected List<Vector2> GetAttributionExcludedIndexs()
	{
		var list = new List<Vector2>();

		// Counting eligible cells first caps the picks, so the redraw loops below always have an
		// unused eligible cell to reach. With skillValue 5 and 3 eligible cells, only 3 picks are
		// made.
		int eligibleCount = 0;
		for ( int x = 0; x < PuzzleDataManager.MaxColumn; x++ ) {
			for ( int y = 0; y < PuzzleDataManager.MaxRow; y++ ) {
				var candidate = new Vector2( x, y );
				if ( !IsAttributionIncluded( candidate ) && IsNormalPiece( candidate ) )
					eligibleCount++;
			}
		}

		for ( int i = 0; i < skillValue && i < eligibleCount; i++ ) {

			var tempIndex = PieceUtils.GetRandomIndex();
			
			if (list.Count > 0){
				// A candidate is redrawn while it is already picked, already the attribute color,
				// or not a normal piece.
				while( IsIndexExists( tempIndex, list ) || IsAttributionIncluded( tempIndex ) || !IsNormalPiece( tempIndex ) )
					tempIndex = PieceUtils.GetRandomIndex();
				list.Add( tempIndex );
			}else{
				while( IsAttributionIncluded( tempIndex ) || !IsNormalPiece( tempIndex ) )
					tempIndex = PieceUtils.GetRandomIndex();
				list.Add ( tempIndex );	
			}
		}

		return list;
	}

	/// <summary>
	/// 除外するアトリビュートが含まれているか
	/// </summary>
	/// <returns><c>true</c> if this instance is attribution included the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	bool IsAttributionIncluded(Vector2 index){

		bool isSame = false;
		// An empty cell reports false here, but IsNormalPiece rejects it anyway.
		var target = PieceUtils.GetObjectFromList( index );
		
		if (target != null) {
			isSame = PieceUtils.IsSameType( target, m_AttributeColor );
		}
		
		return isSame;
	}
	
	/// <summary>
	/// 通常のピースかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is attribution included the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	bool IsNormalPiece( Vector2 index ) {
		
		var target = PieceUtils.GetObjectFromList( index );

		if (target != null) {

			Piece piece = target.GetComponent<Piece> ();

			if (piece != null) {

				// For COLOR as target, any non-treasure piece qualifies, even one that is not
				// normal.
				if( m_AttributeColor == PIECE_TYPE.COLOR )
					return !piece.IsTreasure;

				return piece.IsNormalPiece;
			}
		}
		
		return false;
	}
}

public class ColorBomb : AttributionColor
{
	public ColorBomb()
		: base()
	{
		m_AttributeColor = PIECE_TYPE.COLOR;
	}
}

public class PieceColorChangeAll : AttributeBridge
{
	/// <summary>
	/// Piece type to replace; subclasses set it, and only pieces of exactly this type are
	/// converted.
	/// </summary>
	protected PIECE_TYPE targetAttribute;
	public PieceColorChangeAll()
	: base()
	{
	//-----------------------------------------
	// アクションの設定.
	//-----------------------------------------
	m_SkillAction = this.ChangePieceColor;
}			
	
private void ChangePieceColor()
	{
		PrepareAttributeColor ();
		
		for (int i = 0; i < PuzzleDataManager.MaxColumn; i++) {
			for (int j = 0; j < PuzzleDataManager.MaxColumn; j++) {
				
				// GetPiece returns null for an empty cell or a missing Piece component, and such
				// cells are skipped.
				Piece piece = GetPiece( i, j );

				if( piece == null )
					continue;
				PIECE_TYPE pieceType = piece.PieceType;

				if(pieceType != targetAttribute)
				   continue;
				// A NONE type on either side means there is nothing to convert from or to, so the
				// cell is left alone.
				if( pieceType == PIECE_TYPE.NONE || m_AttributeColor == PIECE_TYPE.NONE )
					continue;

				// Unlike AttributionColor, no draw order is raised first; the callback still
				// resets it to the default.
				piece.SkillAffection (() => {
					piece.SetPieceType (m_AttributeColor);
					piece.ChangeDrawOrder ( Piece.DEFAULT_DRAW_ORDER );

					PuzzleManager.instance.MatchProcessor.PieceMatchProcess(piece);
				});
			}
		}
	}
	
	/// <summary>
	/// Returns NONE when the cell has no piece.
	/// </summary>
	private PIECE_TYPE GetPiceType(int x, int y)
	{
		Piece target =  GetPiece(x, y);
		
		if (target == null)
			return PIECE_TYPE.NONE;
		
		return target.PieceType;
	}	
	
	private Piece GetPiece(int x, int y)
	{
		var target = PieceUtils.GetObjectFromList(x, y);
		
		if (target == null)
			return null;
		
		Piece piece = target.GetComponent<Piece>();
		return piece;
	}
}

public class PieceGreenChangeAll : PieceColorChangeAll
{
	public PieceGreenChangeAll()
		: base () 
	{
		targetAttribute = PIECE_TYPE.GREEN;
	}
}
