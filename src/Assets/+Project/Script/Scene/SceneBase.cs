using UnityEngine;
using System.Collections;

/// <summary>
/// シーンの基底クラス
/// Awake で m_SceneStart を設定し、準備ができたら m_State を READY にする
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

	private IEnumerator Start()
	{
		if (m_SceneStart != null)
		{
			StartCoroutine(m_SceneStart);
		}
		while (m_State != SCENE_STATE.READY)
		{
			yield return null;
		}
		UIManager.OnNewScene();
	}
}
