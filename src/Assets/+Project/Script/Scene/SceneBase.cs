using UnityEngine;
using System.Collections;

/// <summary>
/// シーンの基底クラス
/// Awake で m_SceneStart を設定し、準備ができたら m_State を READY にする（m_SceneStart のないシーンはヘッダーを出してそのまま READY）
/// </summary>
public abstract class SceneBase : MonoBehaviour
{
	public enum SCENE_STATE
	{
		LOADING,
		READY,
	}

	protected IEnumerator m_SceneStart;
	protected SCENE_STATE m_State = SCENE_STATE.LOADING;

	/// <summary>遷移の最大待ち時間（秒、0 なら READY まで待つ）</summary>
	protected float MaxTrasitionWaitTime { get; set; }

	private IEnumerator Start()
	{
		if (m_SceneStart != null)
		{
			StartCoroutine(m_SceneStart);
		}
		else
		{
			UIManager.DrawShareMenu(true, true, true);
			m_State = SCENE_STATE.READY;
		}
		float waitTime = 0f;
		while (m_State != SCENE_STATE.READY && (MaxTrasitionWaitTime <= 0f || waitTime < MaxTrasitionWaitTime))
		{
			waitTime += Time.deltaTime;
			yield return null;
		}
		UIManager.OnNewScene();
	}
}
