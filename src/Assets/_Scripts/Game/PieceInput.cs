/*
 * Turns LeanTouch finger events into piece swaps. A finger down selects the touchable piece under
 * it, and moving onto another cell picks the neighbour in the dominant direction and passes both
 * pieces to the Processor's Swap. Update blinks a hint after five seconds without input when every
 * piece is idle. Lock blocks input and clears the selection, and HitLockList restricts which cells
 * accept a touch.
 */
using UnityEngine;
using System.Collections.Generic;
using Lean.Touch;

/// <summary>
/// パズルのタッチ入力（GameCamera に付ける）
/// タッチしたピースを隣のマスへなぞると入れ替える
/// </summary>
public class PieceInput : MonoBehaviour
{
	/// <summary>
	/// 操作がないままヒントを出すまでの時間
	/// </summary>
	const float HINT_WAIT_TIME = 5f;

	/// <summary>
	/// タッチを受け付けるマス（null なら全て）
	/// </summary>
	public List<Vector2> HitLockList { get; set; }

	Camera m_Camera;
	bool m_IsLock;
	Piece m_Selected;
	float m_LastInputTime;

	void Awake()
	{
		m_Camera = GetComponent<Camera>();
	}

	void OnEnable()
	{
		// The handlers are removed again in OnDisable, so a disabled object receives no touches.
		LeanTouch.OnFingerDown += OnFingerDown;
		LeanTouch.OnFingerSet += OnFingerSet;
		LeanTouch.OnFingerUp += OnFingerUp;
	}

	void OnDisable()
	{
		LeanTouch.OnFingerDown -= OnFingerDown;
		LeanTouch.OnFingerSet -= OnFingerSet;
		LeanTouch.OnFingerUp -= OnFingerUp;
	}

	void Update()
	{
		// 誘導中（HitLockList）はそのヒントを作り直さない
		if (m_IsLock || HitLockList != null)
		{
			return;
		}

		if (Time.time - m_LastInputTime < HINT_WAIT_TIME)
		{
			return;
		}

		// The wait restarts even when no hint is made, so the idle check repeats every five
		// seconds.
		ResetLastInputTime();

		if (PuzzleManager.instance.Spawner.IsAllIdle())
		{
			PieceUtils.MakeHint();
			PieceUtils.BlinkHint();
		}
	}

	public void Lock()
	{
		m_IsLock = true;
		Deselect();
	}

	public void UnLock()
	{
		m_IsLock = false;
		ResetLastInputTime();
	}

	/// <summary>
	/// ヒント表示までの時間を最初からにする
	/// </summary>
	public void ResetLastInputTime()
	{
		m_LastInputTime = Time.time;
	}

	void OnFingerDown(LeanFinger finger)
	{
		if (m_IsLock)
		{
			return;
		}

		ResetLastInputTime();
		PieceUtils.HideHint();

		Vector2 pos = ScreenToBoard(finger.ScreenPosition);
		// Touches outside the allowed cells are ignored, but only after the current hint has been
		// hidden.
		if (HitLockList != null && !HitLockList.Contains(pos))
		{
			return;
		}

		m_Selected = GetTouchablePiece(pos);
		if (m_Selected != null)
		{
			m_Selected.OnSelect();
		}
	}

	void OnFingerSet(LeanFinger finger)
	{
		if (m_IsLock || m_Selected == null)
		{
			return;
		}

		// 指がまだ同じマスの上
		Vector2 delta = ScreenToBoard(finger.ScreenPosition) - m_Selected.PositionMap;
		if (delta == Vector2.zero)
		{
			return;
		}

		// なぞった方向の隣のマス
		Vector2 dir = (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			? new Vector2(Mathf.Sign(delta.x), 0f)
			: new Vector2(0f, Mathf.Sign(delta.y));

		// The larger axis wins, so a delta of (2, -1) gives direction (1, 0), one cell to the
		// right.
		Piece source = m_Selected;
		Piece destination = GetTouchablePiece(source.PositionMap + dir);
		// Deselecting before the swap ends the gesture, so one drag makes at most one swap.
		Deselect();

		if (destination == null || !source.IsTouchable)
		{
			return;
		}

		PuzzleManager.instance.Processor.Swap(source, destination);
	}

	void OnFingerUp(LeanFinger finger)
	{
		Deselect();
	}

	void Deselect()
	{
		if (m_Selected != null)
		{
			m_Selected.OnDeselect();
			m_Selected = null;
		}
	}

	/// <summary>
	/// 画面の位置から盤面のマス
	/// </summary>
	Vector2 ScreenToBoard(Vector2 screenPosition)
	{
		Vector3 world = m_Camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
		Vector3 local = PuzzleManager.instance.Spawner.PiecesHolder.transform.InverseTransformPoint(world);
		// Rounds the point, in PiecesHolder local space, to the nearest whole cell.
		return new Vector2(Mathf.RoundToInt(local.x), Mathf.RoundToInt(local.y));
	}

	Piece GetTouchablePiece(Vector2 pos)
	{
		GameObject obj = PieceUtils.GetObjectFromList(pos);
		if (obj == null)
		{
			return null;
		}

		Piece piece = obj.GetComponent<Piece>();
		return piece.IsTouchable ? piece : null;
	}
}
