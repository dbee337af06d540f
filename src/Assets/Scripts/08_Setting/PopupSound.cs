using UnityEngine;

/// <summary>
/// サウンド設定
/// </summary>
public class PopupSound : UIPopup
{
	[SerializeField]
	private SoundSettingWidget m_SoundSetting;
}
