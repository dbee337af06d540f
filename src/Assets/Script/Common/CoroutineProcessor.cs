/*
 * Lets code without a MonoBehaviour start, stop and poll coroutines on this singleton. A started
 * coroutine stays in m_Running until its wrapper finishes or Stop is called. IsFinished is true
 * for null and for any coroutine no longer tracked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour を持たないクラスからコルーチンを動かす（シーンをまたいで動く）
/// </summary>
public class CoroutineProcessor : StaticMonoBehaviour<CoroutineProcessor>
{
	private class Entry
	{
		public Coroutine coroutine;
		public bool done;
	}

	private HashSet<Coroutine> m_Running = new HashSet<Coroutine>();

	public static Coroutine Start(IEnumerator routine)
	{
		var entry = new Entry();
		entry.coroutine = instance.StartCoroutine(instance.Run(routine, entry));
		// A routine that completes within StartCoroutine's first step finishes before
		// entry.coroutine is assigned. Checking done keeps such a coroutine out of the set, where
		// it would never be removed.
		if (!entry.done && entry.coroutine != null) instance.m_Running.Add(entry.coroutine);
		return entry.coroutine;
	}

	private IEnumerator Run(IEnumerator routine, Entry entry)
	{
		yield return routine;
		entry.done = true;
		if (entry.coroutine != null) m_Running.Remove(entry.coroutine);
	}

	public static void Stop(Coroutine coroutine)
	{
		if (coroutine == null) return;
		instance.StopCoroutine(coroutine);
		instance.m_Running.Remove(coroutine);
	}

	public static bool IsFinished(Coroutine coroutine)
	{
		return coroutine == null || !instance.m_Running.Contains(coroutine);
	}
}
