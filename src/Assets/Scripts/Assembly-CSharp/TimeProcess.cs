using UnityEngine;

/// <summary>
/// ターン中のパズル制限時間
/// 最初のマッチで開始し、時間切れで入力を締め切る
/// </summary>
public class TimeProcess : MonoBehaviour
{
	/// <summary>
	/// 計測開始時に呼ばれる
	/// </summary>
	public NoParameterDel OnTimeStart;

	/// <summary>
	/// ポーズ中
	/// </summary>
	public bool IsPaused { get; private set; }

	/// <summary>
	/// 残り時間（秒）
	/// </summary>
	float m_RemainTime;

	/// <summary>
	/// 計測中
	/// </summary>
	bool m_IsRunning;

	/// <summary>
	/// 時間切れ
	/// </summary>
	bool m_IsEnd;

	void Update()
	{
		if (!m_IsRunning || IsPaused)
		{
			return;
		}

		m_RemainTime -= Time.deltaTime;
		if (m_RemainTime <= 0f)
		{
			m_RemainTime = 0f;
			m_IsRunning = false;
			m_IsEnd = true;
		}
	}

	/// <summary>
	/// 時間切れかどうか
	/// </summary>
	public bool IsEnd()
	{
		return m_IsEnd;
	}

	/// <summary>
	/// ターン開始時の制限時間に戻す
	/// </summary>
	public void ResetTime()
	{
		m_RemainTime = PuzzleDataManager.TotalTurn + PuzzleDataManager.BonusTime;
		m_IsRunning = false;
		m_IsEnd = false;
		IsPaused = false;
	}

	/// <summary>
	/// 計測開始（ポーズ中なら再開）
	/// </summary>
	public void TimerStart()
	{
		m_IsRunning = true;
		IsPaused = false;

		if (OnTimeStart != null)
		{
			OnTimeStart();
		}
	}

	public void Stop()
	{
		m_IsRunning = false;
	}

	public void Pause()
	{
		IsPaused = true;
	}

	/// <summary>
	/// 残り時間を指定する
	/// </summary>
	public void SetTime(int sec)
	{
		m_RemainTime = sec;
	}

	/// <summary>
	/// 消えたピースの種類による時間加算（タイムピース）
	/// </summary>
	public void TimeAddition(PIECE_CATEGORY category)
	{
		if (category == PIECE_CATEGORY.TIME)
		{
			TimeAddition(PuzzleDataManager.TIME_UP_PER_PIECE);
		}
	}

	/// <summary>
	/// 時間加算
	/// </summary>
	public void TimeAddition(int sec)
	{
		m_RemainTime += sec;
	}
}
