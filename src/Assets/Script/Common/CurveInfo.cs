/*
 * Moves an effect object along an arc to a destination, one step per Move call after
 * SetupCurveInfo shows it. On the last frame, Complete is queued 0.25 seconds later to run the
 * callback, clear child particles and hide the object; only then is IsDone true.
 */
using UnityEngine;

using System;

[Serializable]
public class CurveOffset {
	public float Duration;
}

public class CurveInfo {
	private Action m_OnFinish;
	private CurveOffset m_Offset;

	private GameObject m_EffectObject;

	private Vector3 m_Destination;
	private Vector3 m_Origin;

	private float m_CurrentFrame;
	private float m_TotalFrame;

	private float m_Dx;
	private float m_Dy;

	private bool IsMoveEnd = false;
	private bool IsEndingDone = false;

	public bool IsDone {
		get {
			return IsMoveEnd && IsEndingDone;
		}
	}

	public CurveInfo(GameObject effectObj, CurveOffset offset) {
		m_EffectObject = effectObj;
		m_Offset = offset;
	}

	public void SetupCurveInfo(Vector3 src, Vector3 dest, Action onFinish) {
		// Duration becomes a frame count using this frame's deltaTime: 0.5 s at 0.02 s gives 25
		// Move calls.
		m_TotalFrame = m_Offset.Duration / Time.deltaTime;
		m_Origin = src;
		m_Destination = dest;
		m_Dx = dest.x - m_Origin.x;
		m_Dy = dest.y - m_Origin.y;

		m_OnFinish = onFinish;

		m_EffectObject.transform.position = src;
		m_EffectObject.SetActive(true);

		IsEndingDone = IsMoveEnd = false;
	}

	public void Move() {
		if (IsMoveEnd) {
			return;
		}
		 
		m_CurrentFrame += 1;
		// The easing below maps t=0.5 to 0.5·sin(π/4)≈0.35 and keeps t=1 at 1.
		float t = m_CurrentFrame / m_TotalFrame; // lerp factor

		// ease out
		t = t * (Mathf.Sin(t * Mathf.PI * 0.5f));

		// sin curve
		float sin = Mathf.Sin (t * Mathf.PI);

		float sign = Mathf.Sign(m_Dy);
		Vector3 pos = m_Origin;
		pos.x += t * m_Dx;
		pos.y += t * m_Dy;
		// Offsets y by up to one unit at mid-path, against the direction of vertical travel; the
		// offset is zero at both ends.
		pos.y -= sin * sign;

		m_EffectObject.transform.position = pos;

		IsMoveEnd = m_CurrentFrame >= m_TotalFrame;
		if (IsMoveEnd) {
			StaticMonoBehaviour<AutoTimer>.instance.AddDelay(0.25f, () => Complete());
		}

	}

	private void Complete() {
		m_CurrentFrame = 0;
		m_TotalFrame = 0;
		m_Dx = m_Dy = 0;

		if (m_OnFinish != null) {
			m_OnFinish();
		}


		var fire = m_EffectObject.GetComponentInChildren<ParticleSystem>();
		if(fire != null)
			fire.Clear();
		
		m_EffectObject.SetActive(false); 

		IsEndingDone = true;

	}

	public void Destroy() {
		if (m_EffectObject != null) {
			GameObject.DestroyImmediate(m_EffectObject, true);
		}
	}

}
