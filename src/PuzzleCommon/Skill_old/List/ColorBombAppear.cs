/*
 * Like the area version, but each of the m_Power pieces is a color bomb with a non-repeating
 * random index, passed to the spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorBombAppear : StartAppear 
{
	public ColorBombAppear()
	{
	}
	
	public override void Setup ()
	{
		base.Setup();
		List<PieceData> pieceDatas = new List<PieceData>();
		for(int i = 0; i < m_Power; ++i)
		{
			PieceData pieceData = new PieceData();
			pieceData.IsColorBomb = true;
			pieceData.SetRandomIndexNoRepeat(pieceDatas);
			pieceDatas.Add(pieceData);
		}
		
		PuzzleManager.instance.Spawner.StartAppearBombs = pieceDatas;
	}
}
