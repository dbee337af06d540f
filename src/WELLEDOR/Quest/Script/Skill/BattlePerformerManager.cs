/*
 * Queues BattleTaskPerformer objects, and FlushAll starts one coroutine for each queued performer
 * and then empties the queue. flushCount goes up once per start and down as each run finishes, so
 * IsFlush stays true until every started run has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 溜めた演出をまとめて再生する
/// </summary>
public class BattlePerformerManager : MonoBehaviour
{
	List<BattleTaskPerformer> performers = new List<BattleTaskPerformer>();

	int flushCount;

	public void AddPerformer(BattleTaskPerformer performer)
	{
		performers.Add(performer);
	}

	/// <summary>
	/// 全ての演出を同時に開始する（開始のずれは各flushWaitSec）
	/// </summary>
	public void FlushAll()
	{
		foreach(var performer in performers)
		{
			flushCount++;
			StartCoroutine(Flush(performer));
		}
		performers.Clear();
	}

	IEnumerator Flush(BattleTaskPerformer performer)
	{
		yield return performer.Flush();
		flushCount--;
	}

	/// <summary>
	/// 演出中ならtrue
	/// </summary>
	public bool IsFlush()
	{
		return flushCount > 0;
	}
}
