/*
 * Shows one event quest entry. Setup fills the deadline text, toggles the info button, stores the
 * event and click callback, and then loads the banner image for the event id. The two click
 * handlers use that stored state: one passes this item to the callback, and the other opens a web
 * popup for the event page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemQuest : MonoBehaviour
{
	[SerializeField]
	private Image _image;

	[SerializeField]
	private Text _textPeriod;

	[SerializeField]
	private EffectButton _buttonEventInfo;

	[System.NonSerialized]
	public ApiData.EventInfo eventInfo;

	public UnityAction<ItemQuest> onClick;

	/// <summary>
	/// 初期化
	/// </summary>
	public Coroutine Setup(ApiData.EventInfo eventInfo, UnityAction<ItemQuest> onClick)
	{
		// Returns the Coroutine so a caller can yield until the banner has loaded.
		return StartCoroutine(OpSetup(eventInfo, onClick));
	}
	private IEnumerator OpSetup(ApiData.EventInfo eventInfo, UnityAction<ItemQuest> onClick)
	{
		if (eventInfo != null)
		{
			System.DateTime dt = eventInfo.ToDate();
			_textPeriod.text = dt.ToString("yyyy/MM/ddまで");
		}
		else
		{
			_textPeriod.text = string.Empty;
		}

		_buttonEventInfo.gameObject.SetActive(eventInfo != null);
		// These are stored before the banner load, so clicks work while the image is still
		// loading.
		this.eventInfo = eventInfo;
		this.onClick = onClick;

		if (eventInfo != null)
		{
			yield return StaticMonoBehaviour<ResourceManager>.instance.SetupEventQuestBanner(eventInfo.id, _image);
		}
	}

	/// <summary>
	/// クリックイベント
	/// </summary>
	public void OnButtonClick()
	{
		if (onClick != null)
		{
			onClick(this);
		}
	}

	public void OnButtonClickEventInfoPage()
	{
		// Without an event there is no id to build the page URL from.
		if (eventInfo == null) return;

		Dictionary<string, object> data = new Dictionary<string, object>();
		data["title"] = "イベント詳細";
		data["url"] = GlobalSettings.EventPage(eventInfo.id);

		UIManager.ShowPopup("PopupWebview", data, null);
	}
}
