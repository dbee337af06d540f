/*
 * Handles a player's swap of two adjacent pieces and refills the board. Swap exchanges the pieces
 * in the Spawner grid and reverts with an animation when nothing matches and no bomb is involved.
 * Otherwise it starts both moves and hands the pieces to MatchProcessor, either as ordinary
 * matches, as a rainbow colour clear, or as a combined bomb blast once the move ends. Once
 * IsStarted is set, Update drops pieces and spawns new ones whenever any cell is empty.
 * GetBombAffectedPieces returns the cells a bomb reaches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ピースの入れ替え、爆弾の爆発範囲、空いたマスの補充
/// </summary>
public class PieceProcess : MonoBehaviour
{
	/// <summary>
	/// 盤面の生成が終わった（補充を始める）
	/// </summary>
	public bool IsStarted { get; set; }

	/// <summary>
	/// 入れ替えでマッチした時に呼ばれる
	/// </summary>
	public NoParameterDel CallMatchFuntion;

	/// <summary>
	/// 入れ替えでマッチした（補充の時に今のヒントを消す）
	/// </summary>
	bool m_IsHintOld;

	void Start()
	{
		// 前の盤面のヒントを残さない
		PieceUtils.HintPosition.Clear();
	}

	/// <summary>
	/// Runs every frame, but does nothing until IsStarted is set and at least one grid cell is
	/// null.
	/// </summary>
	void Update()
	{
		if (!IsStarted)
		{
			return;
		}

		if (!IsVacant())
		{
			return;
		}

		// マッチした後の最初の補充で前のヒントを消す（次のヒントは今の盤面から作られる）
		if (m_IsHintOld)
		{
			m_IsHintOld = false;
			PieceUtils.HintPosition.Clear();
		}

		// 残ったピースを落としてから、空いたマスを上から補充する
		PieceUtils.DropAll();
		PuzzleManager.instance.Spawner.SpawnPiece();
	}

	bool IsVacant()
	{
		// Scans row by row and stops at the first empty cell.
		for (int y = 0; y < PuzzleDataManager.MaxRow; ++y)
		{
			for (int x = 0; x < PuzzleDataManager.MaxColumn; ++x)
			{
				if (PuzzleManager.instance.Spawner.PieceList[x, y] == null)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 隣り合う2つのピースを入れ替える
	/// 揃わない場合は元に戻る
	/// </summary>
	public void Swap(Piece source, Piece destination)
	{
		// The combination and the rainbow piece are both found before positions change; source is
		// chosen when both pieces are rainbows.
		SPECIAL_BOMB special = PieceUtils.GetSpecialBomb(source, destination);
		Piece colorPiece = PieceUtils.IsColorBomb(source) ? source : (PieceUtils.IsColorBomb(destination) ? destination : null);

		// The grid is updated first so that IsMatch checks the pieces in their new cells.
		ExchangePosition(source, destination);

		if (special == SPECIAL_BOMB.NONE && colorPiece == null && !IsMatch(source) && !IsMatch(destination))
		{
			ExchangePosition(source, destination);

			source.PieceOrder = PIECE_ORDER.SOURCE;
			destination.PieceOrder = PIECE_ORDER.DESTINATION;
			source.AnimateMove(destination);
			destination.AnimateMove(source);
			return;
		}

		// Marks the current hint as stale, so the next refill in Update clears it.
		m_IsHintOld = true;
		if (CallMatchFuntion != null)
		{
			CallMatchFuntion();
		}

		// Both pieces are set to MOVING toward the cells they now hold in PositionMap.
		MovePiece(source, destination, PIECE_ORDER.SOURCE);
		MovePiece(destination, source, PIECE_ORDER.DESTINATION);

		PuzzleManager.instance.MatchProcessor.CountMixedBomb(special);

		// レインボーとの入れ替え：相手の色を全て消す
		if (colorPiece != null)
		{
			Piece other = (colorPiece == source) ? destination : source;
			// When a line or area bomb is swapped with the rainbow, MakeSamePieceBomb is applied
			// to the other piece before the colour clear.
			if (special == SPECIAL_BOMB.LINE_COLOR || special == SPECIAL_BOMB.AREA_COLOR)
			{
				PieceUtils.MakeSamePieceBomb(other);
			}
			if (special == SPECIAL_BOMB.COLOR_COLOR)
			{
				colorPiece.Special = special;
			}
			// The rainbow stores the other piece's type as the colour to remove.
			colorPiece.RemoveColor = other.PieceType;
			colorPiece.IsColorSwapped = true;
			PuzzleManager.instance.MatchProcessor.PieceMatchProcess(colorPiece);
			return;
		}

		// 爆弾同士の入れ替え：組み合わせの爆発
		if (special != SPECIAL_BOMB.NONE)
		{
			// The destination carries the combination if it is a line bomb; otherwise the source
			// does.
			Piece bomb = (destination.Category == PIECE_CATEGORY.HLINE || destination.Category == PIECE_CATEGORY.VLINE) ? destination : source;
			bomb.Special = special;
			StartCoroutine(DetonateSpecialBomb(bomb));
			return;
		}

		// In an ordinary swap, each piece is checked for its own match.
		PuzzleManager.instance.MatchProcessor.PieceMatchProcess(source);
		PuzzleManager.instance.MatchProcessor.PieceMatchProcess(destination);
	}

	void ExchangePosition(Piece a, Piece b)
	{
		Vector2 pos = a.PositionMap;
		a.PositionMap = b.PositionMap;
		b.PositionMap = pos;

		PuzzleManager.instance.Spawner.PieceList[(int)a.PositionMap.x, (int)a.PositionMap.y] = a.gameObject;
		PuzzleManager.instance.Spawner.PieceList[(int)b.PositionMap.x, (int)b.PositionMap.y] = b.gameObject;
	}

	bool IsMatch(Piece piece)
	{
		int x = (int)piece.PositionMap.x;
		int y = (int)piece.PositionMap.y;
		// True when the row lookup or the column lookup returns at least MINMUM_MATCH_COUNT
		// pieces.
		return PieceUtils.GetMatchesInRow(piece.PieceType, y, x).Count >= PuzzleDataManager.MINMUM_MATCH_COUNT
			|| PieceUtils.GetMatchesInColumn(piece.PieceType, x, y).Count >= PuzzleDataManager.MINMUM_MATCH_COUNT;
	}

	/// <summary>
	/// 入れ替え先のマスへ移動させる
	/// </summary>
	void MovePiece(Piece piece, Piece other, PIECE_ORDER order)
	{
		piece.PieceOrder = order;
		// A different x means a horizontal swap, so only ColumnPos changes; otherwise only RowPos
		// does.
		if (piece.PositionMap.x != other.PositionMap.x)
		{
			piece.ColumnPos = piece.PositionMap.x;
		}
		else
		{
			piece.RowPos = piece.PositionMap.y;
		}
		piece.SetStatus(PIECE_STATUS.MOVING);
	}

	IEnumerator DetonateSpecialBomb(Piece bomb)
	{
		// The blast waits until the bomb has finished moving into its cell.
		while (bomb.Status == PIECE_STATUS.MOVING)
		{
			yield return null;
		}

		PuzzleManager.instance.MatchProcessor.DestroyProcess(new Vector2(-1f, -1f), bomb);
		PuzzleManager.instance.ComboProcessor.AddComboCount();
	}

	/// <summary>
	/// 爆弾が爆発した時に巻き込むマス
	/// </summary>
	/// <param name="pos">爆弾の位置</param>
	/// <param name="category">爆弾の種類</param>
	/// <param name="type">ピースの種類（COLOR ならレインボー）</param>
	/// <param name="removeColor">レインボーで消す色</param>
	/// <param name="isMixBomb">特大爆発（5x5）</param>
	/// <param name="isExplosion">爆発の演出を出す（false なら選択のみ）</param>
	public List<Vector2> GetBombAffectedPieces(Vector2 pos, PIECE_CATEGORY category, PIECE_TYPE type, PIECE_TYPE removeColor, bool isMixBomb = false, bool isExplosion = true)
	{
		GameObject obj = PieceUtils.GetObjectFromList(pos);
		// A piece holding a combination uses the combined range instead of its own category.
		if (obj != null && obj.GetComponent<Piece>().Special != SPECIAL_BOMB.NONE)
		{
			return GetSpecialBombAffectedPieces(obj.GetComponent<Piece>());
		}

		Vector3 effectPos = new Vector3(pos.x, pos.y, 0f);

		// Rainbow pieces ignore category and take every piece of removeColor.
		if (type == PIECE_TYPE.COLOR)
		{
			if (isExplosion)
			{
				PuzzleManager.instance.EffectManager.PlayColorEffect(effectPos);
			}
			return PieceUtils.GetAllPieceOfSameType(removeColor);
		}

		switch (category)
		{
			case PIECE_CATEGORY.HLINE:
				if (isExplosion)
				{
					PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.HLINE, (int)pos.x, (int)pos.y);
				}
				return PieceUtils.GetEntireRow((int)pos.y);

			case PIECE_CATEGORY.VLINE:
				if (isExplosion)
				{
					PuzzleManager.instance.LineProcessor.Draw(LineDrawer.LINE_TYPE.VLINE, (int)pos.x, (int)pos.y);
				}
				return PieceUtils.GetEntireColumn((int)pos.x);

			case PIECE_CATEGORY.AREA:
				if (isExplosion)
				{
					PuzzleManager.instance.EffectManager.PlayAreaBombEffect(effectPos, isMixBomb);
				}
				// isMixBomb widens the area from 3x3 to 5x5.
				return PieceUtils.GetAreaPiecs(pos, isMixBomb ? AREA_TYPE.FIVE_FIVE : AREA_TYPE.THREE_THREE);

			case PIECE_CATEGORY.DIAGONAL:
				return PieceUtils.GetLeftRightDiagonal(pos);
		}

		// Any other category affects no cells.
		return new List<Vector2>();
	}

	/// <summary>
	/// 爆弾同士を入れ替えた時の爆発範囲
	/// </summary>
	List<Vector2> GetSpecialBombAffectedPieces(Piece bomb)
	{
		SPECIAL_BOMB special = bomb.Special;
		// Cleared before the switch so the combination fires only once; a later call for this
		// piece falls back to its normal range.
		bomb.Special = SPECIAL_BOMB.NONE;

		switch (special)
		{
			case SPECIAL_BOMB.LINE_LINE:
				return PieceUtils.GetCrossBombPieces(bomb);

			case SPECIAL_BOMB.LINE_AREA:
				return PieceUtils.GetThreeLinePieces(bomb);

			case SPECIAL_BOMB.AREA_AREA:
				PuzzleManager.instance.EffectManager.PlayAreaBombEffect(new Vector3(bomb.PositionMap.x, bomb.PositionMap.y, 0f), true);
				return PieceUtils.GetAreaPiecs(bomb.PositionMap, AREA_TYPE.FIVE_FIVE);
		}

		// COLOR_COLOR：盤面全体
		return PieceUtils.GetAllPieces();
	}
}
