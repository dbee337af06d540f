/*
 * A timer the owner drives by calling Update each frame; it does nothing until Start. In repeating
 * mode the period is subtracted and any overshoot is kept. For example, with time 1 and elapsed
 * 1.1, the next end comes 0.9 s later.
 */
using UnityEngine;

/// <summary>
/// 持ち主の Update から進めるカウントダウン（時間が来たら onEnd、進行中は onUpdate）
/// </summary>
public class Countdown
{
	private float m_Time;
	private float m_Elapsed;
	private bool m_IsRunning;
	private bool m_IsOnce;
	private NoParameterDel m_OnEnd;
	private NoParameterDel m_OnUpdate;

	public Countdown(float time, NoParameterDel onEnd, NoParameterDel onUpdate = null)
	{
		m_Time = time;
		m_OnEnd = onEnd;
		m_OnUpdate = onUpdate;
	}

	/// <summary>進み具合（0〜1）</summary>
	public float Per
	{
		// A zero time counts as already complete.
		get { return m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f; }
	}

	/// <summary>開始（once が false なら繰り返す）</summary>
	public void Start(bool once)
	{
		m_IsOnce = once;
		m_Elapsed = 0f;
		m_IsRunning = true;
	}

	public void Update()
	{
		if (!m_IsRunning) return;
		m_Elapsed += Time.deltaTime;
		if (m_OnUpdate != null) m_OnUpdate();
		if (m_Elapsed < m_Time) return;
		if (m_IsOnce) m_IsRunning = false;
		else m_Elapsed -= m_Time;
		if (m_OnEnd != null) m_OnEnd();
	}
}
