/*
 * A diagonal burst: with only DIAGONAL left, GetRandomIndexs picks just the board centre.
 */
using UnityEngine;

// 斜め行で。
public class XcrossBurst : CrossBurst
{
	public XcrossBurst()
		: base () 
	{		
		m_Categories.Clear ();
		m_Categories.Add (PIECE_CATEGORY.DIAGONAL);
	}
}
