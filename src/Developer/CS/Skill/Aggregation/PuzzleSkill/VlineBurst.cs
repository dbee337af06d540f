/*
 * Turns the horizontal burst vertical by swapping its category and requiring picked origins to lie
 * in different columns.
 */
using System.Collections.Generic;

using UnityEngine;

public class VlineBurst : HlineBurst
{
	public VlineBurst()
		: base () 
	{
		m_ExistCheckAction = this.IsColumnExists;
		// This replaces the first entry, since HlineBurst's constructor leaves exactly one
		// category in the list.
		m_Categories [0] = PIECE_CATEGORY.VLINE;
	}

	// indexと同じ行があるかチェック
	bool IsColumnExists(Vector2 index , List<Vector2> list)
	{
		int chkIndex = list.FindIndex (x => (int)x.x == (int)index.x);
		
		return (chkIndex >= 0);
	}
}
