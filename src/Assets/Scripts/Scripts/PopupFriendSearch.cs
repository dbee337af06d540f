/*
 * Collects a friend ID to search for, shows the current and maximum friend counts, and opens the
 * list popup either as an ID search or as the follower list. Characters are filtered as they are
 * typed, and the whole string is checked again on search. In both paths this popup hides itself
 * and forwards its own m_CallBackOnDone to the list popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendSearch : UIPopup
{
	[SerializeField]
	private InputField m_IdField;

	[SerializeField]
	private NumberManager m_MaxFriend;

	[SerializeField]
	private NumberManager m_NumFriend;

	[SerializeField]
	private EffectButton m_BtnFollower;

	[SerializeField]
	private InputFieldButton _inputFieldButton;

	private string m_Id;

	protected override void OnInitialized()
	{
		base.OnInitialized();
	}

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		// Both counts go through ToString and int.Parse, so any value whose text is an integer
		// works, and any other text throws FormatException.
		m_MaxFriend.Value = int.Parse(_Data["max_friend"].ToString());
		m_NumFriend.Value = int.Parse(_Data["num_friend"].ToString());
		base.Init(_Data, _CallBackOnDone);
		m_Data["confirm"] = false;
		_inputFieldButton.gameObject.SetActive(true);
		// Chained onto any validator already attached instead of replacing it.
		m_IdField.onValidateInput = (InputField.OnValidateInput)Delegate.Combine(m_IdField.onValidateInput, new InputField.OnValidateInput(OnValidateInput));
	}

	private char OnValidateInput(string input, int charIndex, char addedChar)
	{
		if (!UIManager.IsRegisteredTextCode(addedChar))
		{
			// Returning the null character makes InputField discard the typed character.
			return '\0';
		}
		return addedChar;
	}

	public void OnSearch()
	{
		m_Id = m_IdField.text;
		// Text set without typing can skip the per-character filter, so the full string is checked
		// here. A failing string is treated as empty, and the search then does nothing.
		if (!string.IsNullOrEmpty(m_Id) && !UIManager.IsRegisteredTextCode(m_Id))
		{
			m_Id = string.Empty;
		}
		if (!string.IsNullOrEmpty(m_Id))
		{
			System.Collections.Generic.Dictionary<string, object> obj = new System.Collections.Generic.Dictionary<string, object>();
			obj["type"] = 0.ToString();
			// Uses the field text, which equals m_Id whenever this branch runs.
			obj["id"] = m_IdField.text;
			Hide();
			UIManager.ShowPopup("PopupFriendList", obj, m_CallBackOnDone);
		}
	}

	public void OnBtnFollower()
	{
		System.Collections.Generic.Dictionary<string, object> obj = new System.Collections.Generic.Dictionary<string, object>();
		obj["type"] = 1.ToString();
		Hide();
		UIManager.ShowPopup("PopupFriendList", obj, m_CallBackOnDone);
	}
}
