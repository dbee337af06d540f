/*
 * Popup that shows one text from its data and closes with the back button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文章だけを表示するポップアップ
/// </summary>
public class PopupBasicText : UIPopup
{
	[SerializeField]
	private Text m_Text;

	public override void Init (Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init (_Data, _CallBackOnDone);
		// GetFromDic is given string.Empty as the fallback for a missing "text" key.
		m_Text.text = Helper.GetFromDic(_Data, "text", string.Empty);
	}

	/// <summary>
	/// text を表示するコールバックを作る
	/// </summary>
	public static NoParameterDel MakeCallBack(string text)
	{
		// The text is captured now, but the popup only opens when the delegate is invoked.
		return delegate
		{
			var param = new Dictionary<string, object>();
			param["text"] = text;
			UIManager.ShowPopup("PopupBasicText", param);
		};
	}

	public void OnClick_Back()
	{
		Hide();
	}
}
