/*
 * Yes/No prompt that shows an optional message and writes the choice to m_Data["confirm"] before
 * closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 不足ダイヤ購入画面
/// </summary>
public class PopupShortageDiamond : UIPopup 
{
	/// <summary>
	/// メッセージテキスト
	/// </summary>
	[SerializeField]
	private Text _textMessage;

	public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		// With null data the method returns before base.Init runs.
		if(_Data == null) {
			return;
		}
		string message;
		message	= Helper.GetFromDic<string>(_Data, "message");
		// A missing message leaves the prefab's own text in place.
		if(message != null) {
			_textMessage.text	= message;
		}

		base.Init(_Data, _CallBackOnDone);
	}
	/// <summary>
	/// YESボタン押下
	/// </summary>
	public void OnYES()
	{
		m_Data["confirm"]	= true;
		Hide();
	}
	/// <summary>
	/// NOボタン押下
	/// </summary>
	public void OnNO()
	{
		m_Data["confirm"]	= false;
		Hide();
	}
}
