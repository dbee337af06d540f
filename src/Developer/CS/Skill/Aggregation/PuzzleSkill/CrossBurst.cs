/*
 * Adds a vertical category to the horizontal burst, so each origin clears its row and column, and
 * origins need only differ as cells.
 */
using UnityEngine;

// 交差
public class CrossBurst : HlineBurst
{
	public CrossBurst()
		: base () 
	{		
		m_ExistCheckAction = this.IsIndexExists;
		m_Categories.Add (PIECE_CATEGORY.VLINE);
	}
}

public class DcrossBurst : CrossBurst
{
	public DcrossBurst()
		: base () 
	{

	}
}
