/*
 * Shows a title and a message from the data dictionary, with placeholder text when a key is
 * missing, and closes when the back button is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupText : UIPopup
{
	[SerializeField]
	private Text text;

	[SerializeField]
	private Text Title;

	public override void Init (Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init (_Data, _CallBackOnDone);
		Title.text = Helper.GetFromDic(_Data, "title", "no title ...");
		text.text = Helper.GetFromDic(_Data, "message", "no message ...");
	}

	public void OnClick_Back() 
	{
		Hide();
	}
}
