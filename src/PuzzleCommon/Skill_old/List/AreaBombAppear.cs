/*
 * At puzzle start, builds m_Power area-bomb pieces, each given a random index through
 * SetRandomIndexNoRepeat against those already made, and hands the list to the spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaBombAppear : StartAppear 
{
	public AreaBombAppear()
	{
	}
	
	public override void Setup ()
	{
		base.Setup();
		List<PieceData> pieceDatas = new List<PieceData>();
		for(int i = 0; i < m_Power; ++i)
		{
			PieceData pieceData = new PieceData();
			pieceData.Category = PIECE_CATEGORY.AREA;
			pieceData.SetRandomIndexNoRepeat(pieceDatas);
			pieceDatas.Add(pieceData);
		}
		
		PuzzleManager.instance.Spawner.StartAppearBombs = pieceDatas;
	}
}
