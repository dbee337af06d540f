/*
 * Builds a random starting board as a flat list of piece types indexed x + y * MaxColumn,
 * redrawing cells that would complete three of a kind. MakePieces draws each cell from the
 * weighted RandomPiece. ColumnShuffle then checks the cell against the two to its left, and
 * RowShuffle against the two below. Whenever all three types match, the cell is redrawn until it
 * differs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PieceRandomGenerator
{
	public List<int> startPieces;
	
	/// <summary>
	/// Five equal weights and a zero last weight, so RandomPiece only returns 0–4.
	/// </summary>
	private float[] m_Rates = new float[] { 20, 20, 20, 20, 20, 0 };
	public PieceRandomGenerator()
	{
	}
	
	/// <summary>
	/// Same cumulative pick as the spawner's: rate 45 passes sums 20 and 40 and stops at 60, giving
	/// 2.
	/// </summary>
	public int RandomPiece {
		get {
			float rate = Random.Range( 0.0f, 100.0f );
			float sum = 0.0f;
			int result = 0;
			if(m_Rates[0] == 0)
				return Random.Range( 0, 5 );
			for( int i = 0; i < m_Rates.Length; ++i ) {
				sum += m_Rates[i];
				if( rate <= sum ) {
					result = i;
					
					break;
				}
			}
			
			return result;
		}
	}
	
	public int Index(int x, int y) {
		return x + y * PuzzleDataManager.MaxColumn;
	}
	
	public bool InBoard(int x, int y) {
		if(x < 0 || x >= PuzzleDataManager.MaxColumn) {
			return false;
		}
		
		if(y < 0 || y >= PuzzleDataManager.MaxRow) {
			return false;
		}
		
		return true;
	}
	
	public void SetType(PIECE_TYPE type, int x, int y) {
		startPieces[Index(x, y)] = (int)type;
	}
	
	/// <summary>
	/// Off-board positions read as NONE, which makes both shuffle methods return early near the
	/// edges.
	/// </summary>
	public PIECE_TYPE InBoardType(int x, int y) {
		if(!InBoard(x, y)) {
			return PIECE_TYPE.NONE;
		}
		
		return (PIECE_TYPE)startPieces[Index(x, y)];
	}
	
	//3マッチ？
	public void ColumnShuffle( int x, int y ) {
		Vector2 target1 = new Vector2( x - 1, y );
		Vector2 target2 = new Vector2( x - 2, y );
		PIECE_TYPE mine = InBoardType( x, y );
		PIECE_TYPE first = InBoardType( (int)target1.x, (int)target1.y );
		PIECE_TYPE second = InBoardType( (int)target2.x, (int)target2.y );
		
		if( first == PIECE_TYPE.NONE ) {
			return;
		}
		
		if( second == PIECE_TYPE.NONE ) {
			return;
		}
		
		if( mine == PIECE_TYPE.NONE ) {
			return;
		}
		
		if( mine == first && mine == second ) {
			// Redraws until the type differs from the one that matched, then stores it.
			for( PIECE_TYPE replace = mine; mine == replace; mine = (PIECE_TYPE)RandomPiece ) {}
			SetType( mine, x, y );
		}
	}
	
	public void RowShuffle( int x, int y ) {
		Vector2 target1 = new Vector2( x, y - 1 );
		Vector2 target2 = new Vector2( x, y - 2 );
		PIECE_TYPE mine = InBoardType( x, y );
		PIECE_TYPE first = InBoardType( (int)target1.x, (int)target1.y );
		PIECE_TYPE second = InBoardType( (int)target2.x, (int)target2.y );
		
		if( first == PIECE_TYPE.NONE ) {
			return;
		}
		
		if( second == PIECE_TYPE.NONE ) {
			return;
		}
		
		if( mine == PIECE_TYPE.NONE ) {
			return;
		}
		
		if( mine == first && mine == second ) {
			for( PIECE_TYPE replace = mine; mine == replace; mine = (PIECE_TYPE)RandomPiece ) {}
			SetType( mine, x, y );
		}
	}
	
	public void MakePieces( ) {
		// -1 marks cells not yet drawn.
		startPieces = new List<int>( Enumerable.Repeat( -1, PuzzleDataManager.PIECE_BOARD_NUM() ) );
		
		// 全部ランダム
		for( int y = PuzzleDataManager.MaxRow - 1; 0 <= y; --y ) {
			for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
				PIECE_TYPE rand = (PIECE_TYPE)RandomPiece;
				SetType( rand, x, y );
				
				// In this top-down pass the cells below still hold -1, which never equals a drawn
				// type, so RowShuffle can't match yet.
				if( x >= 2 ) {
					ColumnShuffle( x, y );
				}
				if( y >= 2 ) {
					RowShuffle( x, y );
				}
			}
		}
		
		// 必要分だけシャッフル
		for( int y = 0; y < PuzzleDataManager.MaxRow; ++y ) {
			// Second pass, bottom up, after every cell holds a drawn type, so vertical runs are
			// checked here.
			for( int x = 0; x < PuzzleDataManager.MaxColumn; ++x ) {
				if( y >= 2 ) {
					RowShuffle( x, y );
				}
				if( x >= 2 ) {
					ColumnShuffle( x, y );
				}
			}
		}
	}
}
