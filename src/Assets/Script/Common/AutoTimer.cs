/*
 * Runs registered callbacks from its own Update and returns an integer ID per registration,
 * counting up from 1, which DeleteMethod cancels. An entry with onFrame runs every frame until it
 * returns true. An entry with onTime runs once per interval until it returns true. Any other entry
 * passes progress from 0 to 1 to onUpdate and calls onEnd once its time has passed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 時間で呼ばれるメソッドの管理（遅延・繰り返し・毎フレーム）
/// 登録すると ID が返り、DeleteMethod で取り消せる
/// </summary>
public class AutoTimer : StaticMonoBehaviour<AutoTimer>
{
	private class Method
	{
		public float start;
		public float time;
		public ReturnBoolDel onTime;
		public FloatParameterDel onUpdate;
		public NoParameterDel onEnd;
		public ReturnBoolDel onFrame;
	}

	private Dictionary<int, Method> m_Methods = new Dictionary<int, Method>();
	private int m_NextId = 1;

	private int Add(Method method)
	{
		method.start = Time.time;
		m_Methods[m_NextId] = method;
		return m_NextId++;
	}

	/// <summary>sec 秒後に一度呼ぶ</summary>
	public int AddDelay(float sec, NoParameterDel callback)
	{
		return Add(new Method { time = sec, onEnd = callback });
	}

	/// <summary>sec 秒ごとに呼ぶ（true を返したら終わり）</summary>
	public int AddInterval(float sec, ReturnBoolDel callback)
	{
		return Add(new Method { time = sec, onTime = callback });
	}

	/// <summary>sec 秒かけて進み具合（0〜1）を毎フレーム渡し、終わりに onEnd を呼ぶ</summary>
	public int AddUpdate(float sec, FloatParameterDel onUpdate, NoParameterDel onEnd)
	{
		return Add(new Method { time = sec, onUpdate = onUpdate, onEnd = onEnd });
	}

	/// <summary>true を返すまで毎フレーム呼ぶ</summary>
	public int AddUpdate(ReturnBoolDel callback)
	{
		return Add(new Method { onFrame = callback });
	}

	public void DeleteMethod(int id)
	{
		m_Methods.Remove(id);
	}

	private void Update()
	{
		// The loop works on a copy so callbacks can add or delete entries. The ContainsKey check
		// skips entries deleted earlier in the same pass.
		foreach (var pair in new List<KeyValuePair<int, Method>>(m_Methods))
		{
			if (!m_Methods.ContainsKey(pair.Key)) continue;
			Method m = pair.Value;
			float elapsed = Time.time - m.start;
			bool done = false;
			if (m.onFrame != null)
			{
				done = m.onFrame();
			}
			else if (m.onTime != null)
			{
				if (elapsed >= m.time)
				{
					// Start advances by one interval instead of resetting to now, so firings do
					// not drift. For example, with time 1, firing at elapsed 1.02 makes the next
					// firing due at 2 s after the original start. At most one firing happens per
					// frame.
					m.start += m.time;
					done = m.onTime();
				}
			}
			else
			{
				// A zero time reports progress 1 at once, and the entry ends on its first Update.
				if (m.onUpdate != null) m.onUpdate(Mathf.Clamp01(m.time > 0f ? elapsed / m.time : 1f));
				if (elapsed >= m.time)
				{
					done = true;
					if (m.onEnd != null) m.onEnd();
				}
			}
			if (done) m_Methods.Remove(pair.Key);
		}
	}
}
