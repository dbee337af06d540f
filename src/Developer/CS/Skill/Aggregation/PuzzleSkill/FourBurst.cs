/*
 * Destroys the pieces on the board's outer ring. The constructor binds FourAreaBurst, which builds
 * the ring's index list and passes it to PieceUtils.DestroyPieceInList with the default draw
 * order.
 */
using System.Collections.Generic;

using UnityEngine;

public class FourBurst : SkillBridge
{
	/// <summary>
	/// Area kind of this burst, set to FOUR_BURST here; nothing else in this class reads it.
	/// </summary>
	protected RANDOM_BURST m_AreaType;
	
	//-------------------------
	// 盤面の外周を対象とする.
	//-------------------------
	public FourBurst()
		: base ()
	{
		m_AreaType = RANDOM_BURST.FOUR_BURST;
		m_SkillAction = this.FourAreaBurst;
	}
	
	//-------------------------
	// 外周の爆破対象の算出
	//-------------------------
	void FourAreaBurst()
	{
		var indexs = GetIndexs ();
		PieceUtils.DestroyPieceInList ( indexs, Piece.DEFAULT_DRAW_ORDER, true );
	}
	
	//-------------------------
	// 外周のindexを取得
	//-------------------------
	List<Vector2> GetIndexs()
	{
		// Indexes are (column, row); the four loops add the top row, bottom row, left column and
		// right column. On a 6-by-7 board that is 6 + 6 + 7 + 7 = 26 entries, with each corner
		// listed twice.
		var list = new List<Vector2>();

		for (int i = 0; i < PuzzleDataManager.MaxColumn; i++) {
			list.Add ( new Vector2 (i, PuzzleDataManager.MaxRow -1)  );
		}

		for (int i = 0; i < PuzzleDataManager.MaxColumn; i++) {
			list.Add ( new Vector2 (i, 0)  );
		}

		for (int i = 0; i < PuzzleDataManager.MaxRow; i++) {
			list.Add ( new Vector2 (0, i)  );
		}

		for (int i = 0; i < PuzzleDataManager.MaxRow; i++) {
			list.Add ( new Vector2 (PuzzleDataManager.MaxColumn-1, i)  );
		}

		return list;
	}
}
