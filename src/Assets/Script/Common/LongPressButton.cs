/*
 * Fires onLongPress once the pointer has stayed down for m_Duration seconds. Lifting the pointer
 * or leaving the object first cancels it. Firing clears the pressed flag, so holding longer does
 * not repeat the event until the next press.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 押し続けると onLongPress を呼ぶボタン
/// </summary>
public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	/// <summary>長押しと判定するまでの秒数</summary>
	[SerializeField] private float m_Duration = 0.5f;

	/// <summary>長押しされた時に呼ばれる</summary>
	public UnityEvent onLongPress = new UnityEvent();

	private bool m_IsPressed;
	private float m_PressedTime;

	public void OnPointerDown(PointerEventData eventData)
	{
		m_IsPressed = true;
		m_PressedTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_IsPressed = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		m_IsPressed = false;
	}

	void Update()
	{
		if (m_IsPressed && Time.time - m_PressedTime >= m_Duration)
		{
			m_IsPressed = false;
			onLongPress.Invoke();
		}
	}
}
