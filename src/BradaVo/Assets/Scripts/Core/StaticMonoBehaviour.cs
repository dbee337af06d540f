/*
 * Per-type singleton: instance finds or creates the component, while Awake registers it, keeps it
 * across scene loads and destroys any later duplicate.
 */
using UnityEngine;

/// <summary>
/// シングルトンの MonoBehaviour
/// 最初に参照された時にシーンから探し、無ければ生成する（シーンをまたいで保持）
/// </summary>
public class StaticMonoBehaviour<T> : MonoBehaviour where T : StaticMonoBehaviour<T>
{
	private static T m_Instance;

	public static T instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<T>();
				if (m_Instance == null)
				{
					// AddComponent runs Awake at once, which sets m_Instance before the return
					// below.
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return m_Instance;
		}
	}

	public static bool isInstantiated
	{
		get { return m_Instance != null; }
	}

	protected virtual bool Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return false;
		}
		m_Instance = (T)this;
		DontDestroyOnLoad(gameObject);
		return true;
	}

	protected virtual void Start()
	{
	}
}
