/*
 * Holds a battle action with its animation time; Add merges tasks so one Execute runs every
 * combined delegate.
 */
using System;

public class BattleTaskBase
{
	public float animeTime;
	public Action task;

	public virtual void Execute()
	{
		UnityEngine.Debug.Assert(task != null, "BattleTaskBase: タスクがnullです");
		task();
	}

	/// <summary>
	/// タスク合成
	/// </summary>
	/// <param name="next"></param>
	public void Add(BattleTaskBase next)
	{
		// The merged time is the longest, not the sum: merging 0.5 and 1.2 gives 1.2.
		animeTime = UnityEngine.Mathf.Max(animeTime, next.animeTime);
		UnityEngine.Debug.Assert(animeTime >= 0.0f, "タスク実行時間が0を下回っています");
		if(task == null) task = next.task;
		else task += next.task;
	}
	public void Add(Action next)
	{
		if(task == null) task = next;
		else task += next;
	}
}
