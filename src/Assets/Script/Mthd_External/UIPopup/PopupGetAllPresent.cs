/*
 * Shows the result of receiving every present at once. Init pairs each receive result with the
 * present data of the same ID and merges them through AddToUIData into one ItemData per item kind,
 * item id or character. Along the way it collects a notice for each character that was turned into
 * stamina or auto-merged. The notices are shown one after another by ShowMessagePopup, a copy of
 * itemPrefab is made for each successful entry, and a get sound plays; when nothing matches, Init
 * returns before any popup, row or sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ApiData;
using System;

/// <summary>
/// プレゼントボックスの"[全部受け取る]をした際の演出をするポップアップ
/// </summary>
public class PopupGetAllPresent : UIPopup
{
	/// <summary>
	/// プレゼント受け取りで表示するプレハブ
	/// </summary>
	[SerializeField]
	private GameObject itemPrefab;

	/// <summary>
	/// Init
	/// </summary>
	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);
		// The template stays hidden; CreateItem works only from copies of it.
		itemPrefab.gameObject.SetActive(false);
		List<PresentBoxListItemData> itemDatas = Helper.GetFromDic<List<PresentBoxListItemData>>(_Data, "itemDatas");
		List<PresentReceive> prers = Helper.GetFromDic<List<PresentReceive>>(_Data, "pReceives");

		List<ItemData> uiDatas = new List<ItemData>();
		List<string> charaMessage = new List<string>();

		// Each receive is compared with every present, so a receive whose id matches no present is
		// dropped.
		foreach(PresentReceive item in prers)
		{
			foreach(PresentBoxListItemData data in itemDatas)
			{
				if(data.ID != item.id)
					continue;
				AddToUIData(data, item, ref charaMessage, ref uiDatas);
			}
		}
		if(uiDatas.Count == 0)
			return;
		// The notices start before the rows are built; when there are no character notices, the
		// callback runs at once.
		ShowMessagePopup(charaMessage, () =>
		{
			HeartLimitCheck(uiDatas);
		});
		foreach(ItemData data in uiDatas)
		{
			CreateItem(data);
		}
		AudioManager.PlayEffect(AudioConstants.SE(SE.SE5_COMMON_GET_ITEM));
	}

	/// <summary>
	/// プレゼント受け取りリストへデータを追加します
	/// </summary>
	/// <param name="data">プレゼントデータ</param>
	/// <param name="prer">プレゼント受け取りデータ</param>
	/// <param name="uiDatas">プレゼント受け取りリスト</param>
	private void AddToUIData(PresentBoxListItemData data, PresentReceive prer, ref List<string> charaMessages, ref List<ItemData> uiDatas)
	{
		ItemIcon icon = (ItemIcon)data.PresentData.obj.obj_kind;
		if(icon != ItemIcon.KIND_CHARACTER)
		{
			for(int i = 0;i < uiDatas.Count;i++)
			{
				// A successful entry absorbs later presents of the same item: two heart presents
				// of 5 and 3 become one entry with Count 8. A failed receive that matches a
				// successful entry is dropped instead of being listed.
				if(IsSameItem(uiDatas[i], data.PresentData) && uiDatas[i].IsGetSuccess == true)
				{
					if(prer.result == false)
						return;
					uiDatas[i].Count += data.Count;
					return;
				}
			}
			ItemData d = new ItemData();
			d.ItemIcon = icon;
			d.Count = data.Count;
			d.Sprite = data.ItemIcon;
			d.IsGetSuccess = prer.result;
			d.obj_id = data.PresentData.obj.obj_id;
			
			// Only items and character pieces get a name; every other kind keeps the default "x "
			// prefix.
			if(d.ItemIcon == ItemIcon.KIND_ITEM)
			{
				d.Text = PresentBoxList.GetItemName(d.obj_id) + " x ";
			}
			else if(icon == ItemIcon.KIND_CHARACTER_PIECE)
			{
				d.Text = PresentBoxList.GetCharacterPartsName(d.obj_id) + " x ";
			}

			uiDatas.Add(d);
		}
		else
		{
			// A character receive without character data adds nothing.
			if(prer.chara == null)
				return;
			MasterData.MasterCharcter chara = MasterDataManager.instance.GetCharaById(prer.chara.chara_id);
			if(prer.chara.heart > 0)
			{
				charaMessages.Add("プレゼントBOXから受け取った\n【" + chara.name + "】\nはスキル上限のため\nスタミナ【" + prer.chara.heart + "個】に変換されました");
			}
			else if(prer.chara.exist == 1)
			{
				charaMessages.Add("プレゼントBOXから受け取った\n【" + chara.name + "】\nは入手済みのため\n自動合成されスキル経験値が増えました");
			}

			// Entries for the same character id are merged, adding up both the count and the
			// stamina the character was turned into.
			for(int i = 0;i < uiDatas.Count;i++)
			{
				if(IsSameChara(uiDatas[i], prer) && uiDatas[i].IsGetSuccess == true)
				{
					uiDatas[i].Count += data.Count;
					uiDatas[i].Heart += prer.chara.heart;
					return;
				}
			}

			ItemData d = new ItemData();
			d.Chara = prer.chara;
			d.ItemIcon = icon;
			d.Count = data.Count;
			d.IsGetSuccess = prer.result;
			d.Text = chara.name + " x ";
			uiDatas.Add(d);
		}
	}

	/// <summary>
	/// プレゼント受け取りのUIを作ります。
	/// </summary>
	/// <param name="data">UIデータ</param>
	private void CreateItem(ItemData data)
	{
		// Failed receives produce no row.
		if(data.IsGetSuccess == false)
			return;
		GameObject currentGO = Helper.GetCopy(itemPrefab);
		Text txt = Helper.FindChild<Text>(currentGO, "count");
		// Text already ends in "x ", so a count of 2 reads as "<name> x 2".
		txt.text = data.Text + data.Count;
		Image img = Helper.FindChild<Image>(currentGO, "icon");
		if(data.ItemIcon == ItemIcon.KIND_CHARACTER)
		{
			LoadIcom(data.Chara, img);
		}
		else
		{
			img.sprite = data.Sprite;
		}
	}

	/// <summary>
	/// キャラアイコンを読み込みます
	/// </summary>
	/// <param name="chara">キャラデータ</param>
	/// <param name="icon">アイコンのImageコンポーネント</param>
	private void LoadIcom(ApiData.Chara chara, Image icon)
	{
		// The sprite is cleared first, so a missing character leaves an empty icon instead of the
		// template's sprite.
		icon.sprite = null;
		if(chara == null)
			return;

		MasterData.MasterCharcter chara2 = MasterDataManager.instance.GetCharaById(chara.chara_id);
		ResourceManager.instance.SetupCharacterThumbnailById(chara.chara_id, icon);
	}

	private bool IsSameChara(ItemData idata, PresentReceive prer)
	{
		// Non-character entries have no Chara and never match.
		if(idata.Chara == null)
			return false;
		if(idata.Chara.chara_id == prer.chara.chara_id)
			return true;

		return false;
	}

	private void HeartLimitCheck(List<ItemData> uiDatas)
	{
	}

	/// <summary>
	/// キャラを獲得した際にそのキャラを持っているかの確認を行い
	/// 変換、自動合成が行われた事の通知を行います。
	/// </summary>
	/// <param name="uiDatas">プレゼント受け取りリスト</param>
	/// <param name="onClose">メッセージを読み終わった後に投げられるコールバック</param>
	private void GetCharaCheck(List<ItemData> uiDatas, NoParameterDel onClose)
	{
		// Builds the same notices as AddToUIData but from merged entries, taking the character
		// name from Text with " x " removed; entries whose exist is 0 get no notice.
		List<string> messages = new List<string>();
		for(int i = 0;i < uiDatas.Count;i++)
		{
			if(uiDatas[i].ItemIcon != ItemIcon.KIND_CHARACTER)
				continue;
			ApiData.Chara c = uiDatas[i].Chara;
			if(c.exist == 0)
				continue;
			if(c.heart > 0)
			{
				messages.Add("プレゼントBOXから受け取った\n【" + uiDatas[i].Text.Replace(" x ", string.Empty) + "】\nはスキル上限のため\nスタミナ【" + c.heart + "個】に変換されました");
			}
			else
			{
				messages.Add("プレゼントBOXから受け取った\n【" + uiDatas[i].Text.Replace(" x ", string.Empty) + "】\nは入手済みのため\n自動合成されスキル経験値が増えました");
			}
		}

		ShowMessagePopup(messages, onClose);
	}

	/// <summary>
	/// messages内のテキストのポップアップを全て読み終わったらonAllCloseコールバックを呼ぶ
	/// </summary>
	/// <param name="messages">メッセージリスト</param>
	/// <param name="onAllClose">全部読み終わった後に投げられるコールバック</param>
	private void ShowMessagePopup(List<string> messages, NoParameterDel onAllClose)
	{
		// Takes messages from the front of the list: after each PopupCommon closes, AutoTimer
		// waits 0.05 s before the next one opens, and onAllClose runs once the list is empty. Two
		// messages therefore give two popups in turn and then the callback. The caller's list is
		// emptied in the process.
		if(messages.Count == 0)
		{
			onAllClose();
			return;
		}
		Dictionary<string, object> messageDict = new Dictionary<string, object>();
		messageDict["title"] = "プレゼント受け取り";
		messageDict["message"] = messages[0];
		messageDict["type"] = UIManager.TYPE_OK;
		messages.RemoveAt(0);
		UIBase i = UIManager.ShowPopup("PopupCommon", messageDict, (data) =>
		{
			AutoTimer.instance.AddDelay(0.05f, () =>
			{
				ShowMessagePopup(messages, onAllClose);
			});
		});
	}

	private bool IsSameItem(ItemData p1, PresentData p2)
	{
		// アイテム系はobj_idも見る
		if(p1.ItemIcon == ItemIcon.KIND_ITEM)
			return p1.obj_id == p2.obj.obj_id;

		// キャラの欠片系はobj_idも見る
		if(p1.ItemIcon == ItemIcon.KIND_CHARACTER_PIECE)
			return p1.obj_id == p2.obj.obj_id;


		// それ以外はObjectの種類で見る
		return (int)p1.ItemIcon == p2.obj.obj_kind;
	}

	/// <summary>
	/// Display data for one row. A new entry starts with count 1, counts as a success, has the text
	/// "x " and has obj_id -1 until AddToUIData sets these fields.
	/// </summary>
	private class ItemData
	{
		public int Heart;
		public Sprite Sprite;
		public ItemIcon ItemIcon;
		public ApiData.Chara Chara;
		public bool IsGetSuccess = true;
		public int Count = 1;
		public string Text = "x ";
		public int obj_id = -1;
	}
}
