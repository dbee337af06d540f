/*
 * A banner widget that takes its click action and sprite from the init data and runs the action
 * when the banner is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BattleWidget : UIWidget
{
	[SerializeField]
    private Image m_Banner;

	[SerializeField]
	private GameObject m_UnconsumeHeart;

	private Action m_OnClick;
    private Sprite m_BannerSprite;

	// バナー画像が変更になった場合この処理がいる
	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		// Init expects m_Data to hold an Action under "onClick" and a Sprite under "sprite".
		m_OnClick = (Action)m_Data["onClick"];
        m_BannerSprite = (Sprite)m_Data["sprite"];

        SetupUI();
	}

	public void OnBannerSelected()
	{
		if(m_OnClick != null) m_OnClick();
	}

	private void SetupUI()
	{
		// A null sprite leaves the banner image set in the scene.
		if(m_BannerSprite != null)
		{
			m_Banner.sprite = m_BannerSprite;
		}
	}
}
