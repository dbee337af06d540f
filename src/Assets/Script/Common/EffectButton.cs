/*
 * A click on this button, if it is enabled and active, records the button as currentSelected,
 * plays its sound effect, and then calls the code delegate and the UnityEvent in that order. Both
 * run in the same click, with nothing waiting in between. SetButtonActive blocks clicks and greys
 * the image. ChangeSprite swaps the shown sprite with the stored alternate, so calling it twice
 * restores the original.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 押すと効果音と演出があり、演出が終わってから処理を呼ぶボタン
/// </summary>
[RequireComponent(typeof(Image))]
public class EffectButton : MonoBehaviour, IPointerClickHandler
{
	/// <summary>最後に押されたボタン</summary>
	public static EffectButton currentSelected;

	[SerializeField] private SE m_ClickEffect = SE.SE1_COMMON_TOUCH;
	[SerializeField] private Sprite m_ChangeSprite;

	/// <summary>演出が終わった時に呼ばれる（インスペクタ・AddListener）</summary>
	public UnityEvent onClickWhenEffectOver = new UnityEvent();
	/// <summary>演出が終わった時に呼ばれる（コードから設定）</summary>
	public NoParameterDel OnClickWhenEffectOver;

	private bool m_IsActive = true;

	/// <summary>
	/// The Image is looked up on every access. RequireComponent keeps one on the object.
	/// </summary>
	private Image image { get { return GetComponent<Image>(); } }

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!enabled || !m_IsActive) return;
		currentSelected = this;
		AudioManager.PlayEffect(AudioConstants.SE(m_ClickEffect));
		if (OnClickWhenEffectOver != null) OnClickWhenEffectOver();
		onClickWhenEffectOver.Invoke();
	}

	/// <summary>押せる状態にする（押せない時は暗くする）</summary>
	public void SetButtonActive(bool active)
	{
		m_IsActive = active;
		image.color = active ? Color.white : Color.grey;
	}

	/// <summary>ボタンを表示・非表示にする</summary>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void SetSprite(Sprite sprite, bool isPressed = true, bool isDisabled = true)
	{
		image.sprite = sprite;
	}

	public Sprite GetSprite()
	{
		return image.sprite;
	}

	/// <summary>もう一方の画像と入れ替える</summary>
	public void ChangeSprite()
	{
		Sprite current = image.sprite;
		image.sprite = m_ChangeSprite;
		m_ChangeSprite = current;
	}

	public void ChangeColor(Color color)
	{
		image.color = color;
	}
}
