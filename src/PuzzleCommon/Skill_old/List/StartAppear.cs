/*
 * Passive skill whose Setup does nothing; its nested PieceData describes a piece placed at a
 * random board cell.
 */
using System.Collections.Generic;
using UnityEngine;
	
public class StartAppear : PassiveBase 
{
	public StartAppear()
	{
	}
	
	public override void Setup ()
	{
	}
	
	public class PieceData
	{
		public PIECE_CATEGORY Category;
		public bool IsColorBomb;
		Vector2 index;
		
		public PieceData()
		{
		}
		
		/// <summary>
		/// Row-major flat index: with MaxColumn 7, cell (3, 2) gives 3 + 2 * 7 = 17.
		/// </summary>
		public int IntIndex
		{
			get
			{
				return (int)index.x + (int)(index.y) * PuzzleDataManager.MaxColumn;
			}
		}
		
		bool IsContains(List<StartAppear.PieceData> pieceDatas)
		{
			for(int i = 0; i < pieceDatas.Count; ++i) 
			{
				if(pieceDatas[i].IntIndex == IntIndex)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Tries up to 20 random cells and keeps the first one not already in the list; after 20
		/// clashes the last pick stays.
		/// </summary>
		public void SetRandomIndexNoRepeat(List<StartAppear.PieceData> pieceDatas)
		{
			int count = 20;
			while(0 < count)
			{
				--count;
				index = new Vector2(Random.Range(0, PuzzleDataManager.MaxColumn), Random.Range(0, PuzzleDataManager.MaxRow));
				if(!IsContains(pieceDatas))
				{
					break;
				}
			}
		}
	}
}
