/*
 * Shows one user's profile from a FriendSearchResult passed in under the "friendId" key, and lets
 * the player ask for that friend to be removed. Init fills the labels and starts an asynchronous
 * character-card load, then seeds m_Data with confirm false and the user id. OnRelease opens a
 * yes/no dialog and sets confirm to true and closes only when the answer is yes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendDetail : UIPopup
{
	[SerializeField]
	private Text m_NameFriend;

	[SerializeField]
	private Text m_Id;

	[SerializeField]
	private Text _textLevel;

	[SerializeField]
	private Text _textLoginDateState;

	[SerializeField]
	private Image _imageCharacter;

	[SerializeField]
	private GameObject m_StarFront;

	[SerializeField]
	private NumberManager m_LvFront;

	[Header("旧")]
	[SerializeField]
	private Image m_ImgSupport;

	[SerializeField]
	private GameObject m_ObjFront;

	[SerializeField]
	private GameObject m_StarSupport;

	[SerializeField]
	private NumberManager m_LvSupport;

	[SerializeField]
	private NumberManager m_Score;

	private ApiData.FriendSearchResult m_FriendInfo;

	protected override void OnInitialized()
	{
		base.OnInitialized();
	}

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		// Throws KeyNotFoundException if the key is absent, and InvalidCastException if the entry
		// holds another type.
		m_FriendInfo = (ApiData.FriendSearchResult)_Data["friendId"];
		m_NameFriend.text = m_FriendInfo.name;
		m_Id.text = "ID:" + m_FriendInfo.crypted_user_id;
		_textLevel.text = m_FriendInfo.level.ToString();
		_textLoginDateState.text = MasterData.Utility.ConvertTimeStringToDisplayString(m_FriendInfo.login_date);
		// The sprite arrives through the callback, so the image can keep its previous sprite until
		// the load completes.
		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterCardById(m_FriendInfo.front_chara_id, delegate(Sprite sprite)
		{
			_imageCharacter.sprite = sprite;
		});
		m_StarFront.SetActive(true);
		m_LvFront.Value = m_FriendInfo.front_chara_level;
		base.Init(_Data, _CallBackOnDone);
		// Written after base.Init. confirm starts false so that closing without a yes reports no
		// removal, and id carries user_id rather than the crypted id shown in the label.
		m_Data["confirm"] = false;
		m_Data["id"] = m_FriendInfo.user_id;
	}

	public void OnRelease()
	{
		System.Collections.Generic.Dictionary<string, object> obj = new System.Collections.Generic.Dictionary<string, object>();
		obj["title"] = "フレンド削除";
		obj["message"] = "フレンドを削除してもよろしいですか？";
		obj["type"] = 1;
		UIManager.ShowPopup("PopupCommon", obj, delegate(object data)
		{
			// The dialog result must be a dictionary whose confirm entry is true. A null result or
			// a missing key leaves this popup open with confirm still false.
			if (data != null && ((System.Collections.Generic.Dictionary<string, object>)data).ContainsKey("confirm") && (bool)((System.Collections.IDictionary)data)["confirm"])
			{
				m_Data["confirm"] = true;
				Hide();
			}
		});
	}
}
