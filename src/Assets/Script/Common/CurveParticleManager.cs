/*
 * Keeps a fixed pool of particle objects, each wrapped in a CurveInfo, and uses them to run
 * requested start-to-end flights. Idle entries wait in a queue. Play takes one when it is
 * available and moves it to the active list. Update advances the active list each frame until an
 * entry reports done, then returns it to the queue. Requests made while the pool is empty wait and
 * retry every quarter second.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class CurveParticleManager : MonoBehaviour {

	private const float QUEUE_WAIT_TIME = 0.25f;

	[SerializeField]
	private int m_MaxParticleInPlay;
	[SerializeField]
	private GameObject m_ParticlePrefab;
	[SerializeField]
	private CurveOffset m_CurveOffset;

	private Queue<CurveInfo> m_CurveInfoQueue;
	private List<CurveInfo> m_CurveInfoList;

	void Awake() {
		m_CurveInfoQueue = new Queue<CurveInfo>();
		m_CurveInfoList = new List<CurveInfo>();
	}

	void Start() {
		// Setup is skipped unless the pool size, prefab and curve offset are all set, which leaves
		// the queue empty.
		if (m_MaxParticleInPlay <= 0) {
			return;
		}

		if (m_ParticlePrefab == null) {
			return;
		}

		if (m_CurveOffset == null) {
			return;
		}

		SetupCurves();
	}

	private void SetupCurves() {
		for (int i = 0; i < m_MaxParticleInPlay; i++) {
			var effectObj = ResourceManager.ClonePrefabAsChild(m_ParticlePrefab, transform);
			effectObj.SetActive(false);
			effectObj.transform.position = Vector3.zero;
			CurveInfo info = new CurveInfo(effectObj, m_CurveOffset);
			m_CurveInfoQueue.Enqueue(info);
		}
	}

	void Update() {
		var count = m_CurveInfoList.Count;

		if (count <= 0) {
			return;
		}

		for (int i = 0; i < count; ++i) {
			if (m_CurveInfoList[i] == null) {
				continue;
			}
			if (!m_CurveInfoList [i].IsDone) {
				m_CurveInfoList [i].Move ();
			} else {
				m_CurveInfoQueue.Enqueue (m_CurveInfoList [i]);
				// The slot is set to null instead of being removed, so indices stay valid during
				// the loop.
				m_CurveInfoList [i] = null;
			}
		}
	}

	public void Play(Vector3 start, Vector3 end, Action callback) {
		StartCoroutine(WaitQueueAndPlay(start, end, callback));
	}

	private IEnumerator WaitQueueAndPlay(Vector3 start, Vector3 end, Action callback) {
		while (m_CurveInfoQueue.Count <= 0) {
			yield return new WaitForSeconds(QUEUE_WAIT_TIME);
		}

		var info = m_CurveInfoQueue.Dequeue();
		info.SetupCurveInfo(start, end, callback);
		m_CurveInfoList.Add(info);
	}

	void OnDestroy() {
		m_CurveInfoList.AddRange(m_CurveInfoQueue.ToArray());

		foreach (CurveInfo info in m_CurveInfoList) {
			if (info != null) {
				info.Destroy();
			}
		}

	}
}
