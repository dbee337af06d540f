/*
 * Fills a popup with one item's icon, name, owned count and description, using the item master
 * record passed in the data dictionary under ITEM_MASTER_PARAM. The owned count is read from the
 * user's locally cached item list; no server request is made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupItemInfo : UIPopup
{
	public static readonly string ITEM_MASTER_PARAM = "item_master";

	public Sprite _defaultIcon;

	[SerializeField]
	private Image _icon;

	[SerializeField]
	private Text _itemName;

	[SerializeField]
	private Text _countText;

	[SerializeField]
	private Text _detailText;

	private MasterData.ItemMaster _itemMaster;

	public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);
		// A value that is not an ItemMaster becomes null and leaves every field unset.
		_itemMaster = _Data[ITEM_MASTER_PARAM] as MasterData.ItemMaster;
		if (!(_itemMaster == null))
		{
			StaticMonoBehaviour<ResourceManager>.instance.SetupItemIconById(_itemMaster.id, _icon);
			// Falls back to _defaultIcon when the icon lookup left no sprite.
			if (_icon.sprite == null)
			{
				_icon.sprite = _defaultIcon;
			}
			_itemName.text = _itemMaster.name;
			ApiData.ItemList itemList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserItem.Find((ApiData.ItemList t) => t.item_id == _itemMaster.id);
			// An item with no user entry shows "0".
			if (itemList != null)
			{
				_countText.text = itemList.num.ToString();
			}
			else
			{
				_countText.text = "0";
			}
			_detailText.text = _itemMaster.description;
		}
	}
}
