/*
 * Shows one obtained item. Init takes title, message, obj_kind, obj_id and obj_value from the
 * data, derives the name from kind and id, writes the count, and sets the icon from kind and id;
 * OnClick_Back hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// アイテム獲得演出表示ポップアップ
/// </summary>
public class PopupGetItem : UIPopup
{
	[SerializeField]
	private Text _textCount;
	[SerializeField]
	private Text _textMessage;
	[SerializeField]
	private Text _textName;
	[SerializeField]
	private Image _imageIcon;
	[SerializeField]
	private Text _textTitle;

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		_textTitle.text = Helper.GetFromDic<string>(_Data, "title");
		_textMessage.text = Helper.GetFromDic<string>(_Data, "message");
		int kind = Helper.GetFromDic<int>(_Data, "obj_kind");
		int id = Helper.GetFromDic<int>(_Data, "obj_id");
		int value = Helper.GetFromDic<int>(_Data, "obj_value");

		_textName.text = PresentBoxList.ItemIconToName((ItemIcon)kind, id);
		// There is no space after "x" here, so a value of 3 reads "x3".
		_textCount.text = "x" + value;
		UIManager.SetIconSprite(_imageIcon, kind, id);
	}

	public void OnClick_Back()
	{
		Hide();
	}
}
