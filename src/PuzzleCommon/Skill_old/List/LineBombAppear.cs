/*
 * At puzzle start, builds m_Power line bombs, each at a non-repeating random index, and gives the
 * list to the spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineBombAppear : StartAppear 
{
	public LineBombAppear()
	{
	}
	
	public override void Setup ()
	{
		base.Setup();
		List<PieceData> pieceDatas = new List<PieceData>();
		for(int i = 0; i < m_Power; ++i)
		{
			PieceData pieceData = new PieceData();
			// Random.Range(0, 10) returns 0 to 9, so 0–4 give HLINE and 5–9 VLINE, even odds.
			pieceData.Category = Random.Range(0, 10) < 5 ? PIECE_CATEGORY.HLINE : PIECE_CATEGORY.VLINE;
			pieceData.SetRandomIndexNoRepeat(pieceDatas);
			pieceDatas.Add(pieceData);
		}
		
		PuzzleManager.instance.Spawner.StartAppearBombs = pieceDatas;
	}
}
