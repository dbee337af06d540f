/*
 * Shows power-up item slots, fetches the user's item list from the server, and labels each slot
 * with owned count over limit. Init enables slots and reads the target "char" and "evo" values,
 * then starts RequestListItem, which either fills the labels or closes the popup. The
 * connection-wait overlay shown in Init is cleared by createListItem, Hide or OnClickItem. Slot
 * index i stands for item id i + 1.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupItemList : UIPopup
{
	[SerializeField]
	private GameObject[] m_ItemPowerUp;

	[SerializeField]
	private Text[] m_NumHavePowerUp;

	private List<MasterData.ItemMaster> m_ItemMaster;

	private List<ApiData.ItemList> m_ListUserItem;

	private int m_TargetIdChar;

	private int m_TargetEvo;

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);
		UIManager.ConnectionWait(true);
		m_ItemMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetItemMaster();
		for (int i = 0; i < m_ItemPowerUp.Length; i++)
		{
			for (int j = 0; j < m_ItemMaster.Count; j++)
			{
				// A slot is activated only when an enabled master has id i + 1.
				if (i + 1 == m_ItemMaster[j].id && m_ItemMaster[j].enabled == 1)
				{
					m_ItemPowerUp[i].SetActive(true);
				}
			}
		}
		// A missing key or non-integer text throws here.
		m_TargetIdChar = int.Parse(_Data["char"].ToString());
		m_TargetEvo = int.Parse(_Data["evo"].ToString());
		Debug.Log("***** m_TargetIdChar : " + m_TargetIdChar);
		StartCoroutine(RequestListItem());
	}

	private IEnumerator RequestListItem()
	{
		int packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListUserItem();
		// Polls once a second until the manager is idle.
		while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
		{
			yield return new WaitForSeconds(1f);
		}
		yield return new WaitForEndOfFrame();
		if (!HTTP.PacketSuccession(packetNumber))
		{
			// Clearing the callback first means a failed request closes the popup without
			// notifying the caller.
			m_CallBackOnDone = null;
			Hide();
		}
		else
		{
			createListItem();
		}
	}

	private void createListItem()
	{
		m_ListUserItem = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserItem;
		for (int i = 0; i < m_ItemPowerUp.Length; i++)
		{
			// The limit comes from the master at the same list position as the slot. Example: slot
			// 0, user entry item_id 1 with num 3, limit 5, shows "3/5".
			m_NumHavePowerUp[i].text = "0/" + m_ItemMaster[i].limit;
			for (int j = 0; j < m_ListUserItem.Count; j++)
			{
				if (i + 1 == m_ListUserItem[j].item_id && m_ListUserItem[j].num > 0)
				{
					m_ItemPowerUp[i].GetComponent<Button>().interactable = true;
					m_NumHavePowerUp[i].text = m_ListUserItem[j].num + "/" + m_ItemMaster[i].limit;
				}
			}
		}
		UIManager.ConnectionWait(false);
	}

	protected override void OnInitialized()
	{
		// Closes at once when no data was supplied.
		if (m_Data == null)
		{
			UIManager.ConnectionWait(false);
			m_CallBackOnDone = null;
			Hide();
		}
	}

	public override void Hide()
	{
		UIManager.ConnectionWait(false);
		m_CallBackOnDone = null;
		base.Hide();
	}

	public void OnClickItem(int index)
	{
		Debug.Log("-------------------------------------------------- PopupItemList.OnClickItem(index : " + index + ")");
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		for (int i = 0; i < m_ListUserItem.Count; i++)
		{
			// Without a matching entry, "id" and "have" are omitted.
			if (index + 1 == m_ListUserItem[i].item_id)
			{
				dictionary["id"] = m_ListUserItem[i].item_id;
				dictionary["have"] = m_ListUserItem[i].num;
			}
		}
		dictionary["char"] = m_TargetIdChar;
		dictionary["evo"] = m_TargetEvo;
		// The callback moves to the detail popup and is then cleared, so only that popup reports
		// back.
		UIManager.ShowPopup("PopupItemDetail", dictionary, m_CallBackOnDone);
		UIManager.ConnectionWait(false);
		m_CallBackOnDone = null;
	}
}
