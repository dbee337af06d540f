/*
 * Category skills that only choose m_Category, plus m_SameDirectionLine for the fixed line
 * variants; the behaviour itself comes from CategoryBridge.
 */
using UnityEngine;
using DG.Tweening;

public class AreaPiece : CategoryBridge
{
	public AreaPiece()
		: base () 
	{
		m_Category = PIECE_CATEGORY.AREA;
	}
}

public class CoinPiece : CategoryBridge
{
	public CoinPiece()
		: base () 
	{
		m_Category = PIECE_CATEGORY.COIN;
	}
}

public class ExpPiece : CategoryBridge
{
	public ExpPiece()
		: base () 
	{
		m_Category = PIECE_CATEGORY.EXP;
	}
}

public class HlinePiece : CategoryBridge
{
	public HlinePiece()
		: base () 
	{
		m_Category = PIECE_CATEGORY.HLINE;
		m_SameDirectionLine = true;
	}
}

public class LinePiece : CategoryBridge
{
	public LinePiece()
		: base () 
	{
		// Unlike HlinePiece, this leaves m_SameDirectionLine at the CategoryBridge value.
		m_Category = PIECE_CATEGORY.HLINE;
	}
}

public class VlinePiece : CategoryBridge
{
	public VlinePiece()
		: base () 
	{
		m_Category = PIECE_CATEGORY.VLINE;
		m_SameDirectionLine = true;
	}
}
