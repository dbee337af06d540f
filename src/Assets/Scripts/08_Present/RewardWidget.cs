/*
 * Shows one reward as an icon and an amount, both read from the widget's data dictionary. Init
 * hides the widget when no data was passed. Otherwise SetupWidget reads the Icon and Value entries
 * and picks the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class RewardWidget : UIWidget
{
	[SerializeField]
	private List<Sprite> m_RewardSprites;

	[SerializeField]
	private Image m_IconImage;

	[SerializeField]
	private Text m_Value;

	public override void Init(Dictionary<string, System.Object> _Data, System.Action<System.Object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		if (m_Data == null)
		{
			Hide();

			return;
		}

		SetupWidget();        
	}

	private void SetupWidget()
	{
		// Both entries must exist and be boxed as REWARD_ICON and int, or the lookup or the
		// unboxing throws.
		REWARD_ICON reward_icon = (REWARD_ICON)m_Data["Icon"];
		int value = (int)m_Data["Value"];

		//====================================================
		// event からのプレゼントの時だけ、イベントのサムネイルを使用する
		//====================================================

        var eventInfoList = (List<ApiData.EventInfo>)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.EVENT_INFO);

		// プレゼントがイベントからで
		// かつ、イベントのアイコン種別がある場合はイベントのポイントアイコン
		// ない場合はそのまま報酬アイコンから取ってくる
		if( reward_icon == REWARD_ICON.EVENT	&&
			eventInfoList != null				&&
			eventInfoList.Count > 0				&&
			eventInfoList[0].icon_type > 0
			)
		{
			StaticMonoBehaviour<ResourceManager>.instance.SetupPuzzleBg( "pointIcon" + eventInfoList[0].icon_type , m_IconImage );
		}
		else
		{
        	// The enum value is used directly as a list index, so m_RewardSprites must follow
        	// REWARD_ICON's order.
        	m_IconImage.sprite = m_RewardSprites[(int)reward_icon];
		}

		// n0 adds group separators and no decimals, e.g. 12345 becomes 12,345 under an English
		// culture.
		m_Value.text = string.Format("{0:n0}", value);
	}
}
