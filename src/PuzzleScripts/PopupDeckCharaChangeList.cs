/*
 * Popup that lists the owned characters not already in the chosen deck and puts the tapped one
 * into a given slot. Init reads the deck index, slot index and a close callback from the data
 * dictionary and clones a hidden template icon for each candidate. Tapping an icon or the remove
 * button sends the edited member list, waits until the request is no longer busy, then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ApiData;

/// <summary>
/// デッキのメンバーを入れ替える（控えのキャラクター一覧）
/// </summary>
public class PopupDeckCharaChangeList : UIPopup
{
	[SerializeField] ScrollRect _scrollRectIcons;
	[SerializeField] ItemDeckIcon _itemIconPrefab;

	int deckIndex;
	int memberIndex;
	NoParameterDel onClickClose;
	Coroutine _coroutine = null;

	public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		deckIndex = Helper.GetFromDic<int>(_Data, "deckIndex");
		memberIndex = Helper.GetFromDic<int>(_Data, "memberIndex");
		onClickClose = Helper.GetFromDic<NoParameterDel>(_Data, "onClickClose");

		UserCharacterSet deck = UserDataManager.instance.Proxy.UserPartyCharas[deckIndex];
		var content = _scrollRectIcons.content;

		// The template stays hidden; each clone is switched on below.
		_itemIconPrefab.gameObject.SetActive(false);

		// デッキにいないキャラクター
		foreach (UserCharacter chara in UserDataManager.instance.Proxy.UserCharacters)
		{
			// Matches by master_id against the ids in the deck.
			if (deck.chara_id.Contains(chara.master_id))
			{
				continue;
			}

			var itemIcon = Instantiate(_itemIconPrefab, content);
			itemIcon.Setup(chara.master_id);
			itemIcon.onClick = OnIconClick;
			itemIcon.gameObject.SetActive(true);
		}
	}

	void OnIconClick(ItemDeckIcon item)
	{
		ChangeMember(item.CharaId);
	}

	/// <summary>
	/// メンバーを外す
	/// </summary>
	public void OnRemove()
	{
		ChangeMember(DeckUtility.NO_SET_CHARA_ID);
	}

	void ChangeMember(int charaId)
	{
		// Taps are ignored while a change is in flight, so only one request runs at a time.
		if (_coroutine == null)
		{
			_coroutine = StartCoroutine(OpChangeMember(charaId));
		}
	}

	IEnumerator OpChangeMember(int charaId)
	{
		UserCharacterSet deck = UserDataManager.instance.Proxy.UserPartyCharas[deckIndex];
		var charaIdList = new List<int>(deck.chara_id);
		// memberIndex must be a valid slot; only the copy is edited and sent, not the deck's own
		// list.
		charaIdList[memberIndex] = charaId;

		HTTPPacket packet = UserDataManager.instance.UpdatePartyChracter(deck.type, charaIdList);
		while (packet.isBusy)
		{
			yield return null;
		}

		_coroutine = null;
		OnClose();
	}

	public void OnClose()
	{
		Hide();

		if (onClickClose != null)
		{
			onClickClose();
		}
	}
}
