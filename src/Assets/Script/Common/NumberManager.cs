/*
 * Shows an integer in a label. With animation on, setting Value counts from the currently shown
 * number to the new one over 0.5 s in Update. Otherwise, and through forceSetValue, the label
 * jumps at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数値の表示（アニメ有効時は数え上げる）
/// </summary>
public class NumberManager : MonoBehaviour
{
	private const float ANIME_TIME = 0.5f;

	[SerializeField] private Text m_Label;

	private int m_Value;
	private float m_Shown;
	private float m_From;
	private float m_Time = ANIME_TIME;
	private bool m_Anime;

	public int Value
	{
		get { return m_Value; }
		set
		{
			m_Value = value;
			if (m_Anime)
			{
				m_From = m_Shown;
				m_Time = 0f;
			}
			else
			{
				forceSetValue(value);
			}
		}
	}

	public void SetAnime(bool flag)
	{
		m_Anime = flag;
	}

	public void forceSetValue(int value)
	{
		m_Value = value;
		m_Shown = value;
		m_Time = ANIME_TIME;
		m_Label.text = value.ToString();
	}

	private void Update()
	{
		if (m_Time >= ANIME_TIME) return;
		m_Time += Time.deltaTime;
		// For example, counting from 100 to 200, the label reads 150 after 0.25 s.
		m_Shown = Mathf.Lerp(m_From, m_Value, m_Time / ANIME_TIME);
		m_Label.text = Mathf.RoundToInt(m_Shown).ToString();
	}
}
