/*
 * Runs its queued tasks in the order they were added, as one coroutine. It first waits
 * flushWaitSec if that is positive, then for each task calls Execute and waits that task's
 * animeTime when it is above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 演出タスクを順番に実行する
/// </summary>
public class BattleTaskPerformer
{
	public float flushWaitSec;

	List<BattleTaskBase> tasks = new List<BattleTaskBase>();

	public void Add(BattleTaskBase task)
	{
		tasks.Add(task);
	}

	/// <summary>
	/// flushWaitSec待ってから、タスクを実行してはanimeTime待つ
	/// </summary>
	public IEnumerator Flush()
	{
		if(flushWaitSec > 0.0f)
		{
			yield return new WaitForSeconds(flushWaitSec);
		}

		foreach(var task in tasks)
		{
			task.Execute();

			if(task.animeTime > 0.0f)
			{
				yield return new WaitForSeconds(task.animeTime);
			}
		}
	}
}
