/*
 * Asks the player to confirm adding a searched user, shown from the entry passed under
 * info_user_searched. On yes, a coroutine sends the add-friend request and then the friend-list
 * request. Only if both succeed does it show a completion dialog, hand the stored done callback to
 * that dialog, and close with confirm set true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendSearchedConfirm : UIPopup
{
	[SerializeField]
	private NumberManager m_ScoreFriend;

	[SerializeField]
	private Text m_NameFriend;

	[SerializeField]
	private Image m_FrontFriend;

	private string payment_id;

	private ApiData.FriendSearchResult m_Fsr;

	private Coroutine _OpExecAddFriend;

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		m_Fsr = (ApiData.FriendSearchResult)_Data["info_user_searched"];
		m_NameFriend.text = m_Fsr.name;
		m_ScoreFriend.Value = m_Fsr.high_score;
		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(m_Fsr.front_chara_id, m_FrontFriend);
		base.Init(_Data, _CallBackOnDone);
		m_Data["confirm"] = false;
	}

	protected override void OnInitialized()
	{
		if (m_Data == null)
		{
			Hide();
		}
	}

	public void OnOK()
	{
		Hide();
	}

	public void OnYES()
	{
		// Keeps repeated taps from starting a second add request while one is held.
		if (_OpExecAddFriend == null)
		{
			_OpExecAddFriend = StartCoroutine(ExecAddFriend());
		}
	}

	public void OnNO()
	{
		// Cleared before hiding, so a no leaves no callback stored in this popup.
		m_CallBackOnDone = null;
		Hide();
	}

	private IEnumerator ExecAddFriend()
	{
		Debug.Log("-------------------------------------------------- PopupFriendSearchedConfirm.ExecAddFriend()");
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestAddFriend(m_Fsr.user_id);
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		// On a failed request the coroutine stops with confirm still false and the popup left
		// open.
		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
		// Runs only after the add succeeded. A failure here also stops before any completion
		// dialog.
		packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListFriend();
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return null;
		}
		if (!HTTP.PacketSuccession(packetNumber))
		{
			yield break;
		}
		Dictionary<string, object> obj = new Dictionary<string, object>();
		obj["title"] = "フレンド登録";
		obj["message"] = "フレンド登録が完了しました";
		obj["type"] = 0;
		// The callback is handed to the completion dialog and then cleared here, so this popup no
		// longer holds it when it hides.
		UIManager.ShowPopup("PopupCommon", obj, m_CallBackOnDone);
		m_CallBackOnDone = null;
		m_Data["confirm"] = true;
		Hide();
		yield return null;
	}
}
