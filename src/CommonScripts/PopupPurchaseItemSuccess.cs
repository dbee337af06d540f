/*
 * Shows the result of a shop purchase. Init takes an item master or a character master plus the
 * shop item from the data dictionary, chooses the coin or diamond balance from the payment type,
 * and fills the icon, the name and the balance before and after the price. OnClickOk only hides
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupPurchaseItemSuccess : UIPopup
{
	/// <summary>
	/// Init reads these keys with the dictionary indexer, which throws if a key is absent, so
	/// callers must add all three keys even when a value is null.
	/// </summary>
	public static readonly string ITEM_MASTER_PARAM = "item_master";
	public static readonly string MASTER_CHARACTER_PARAM = "master_character";
	public static readonly string SHOP_ITEM_PARAM = "shop_item";

	/// <summary>
	/// Fallback sprite, assigned when the ResourceManager lookup leaves _icon.sprite null.
	/// </summary>
	public Sprite _defaultIcon;

	[SerializeField]
	private Image _icon;
	[SerializeField]
	private Text _itemName;
	[SerializeField]
	private Image _moneyIcon;
	[SerializeField]
	private Text _beforeMoneyText;
	[SerializeField]
	private Text _afterMoneyText;

	public Sprite _coinIcon;
	public Sprite _diamondIcon;

	private MasterData.ItemMaster _itemMaster;
	private MasterData.MasterCharcter _masterCharacter;
	private ApiData.ShopItem _shopItem;

	private Coroutine _purchaseItemCoroutine = null;

	public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		_itemMaster = _Data[ITEM_MASTER_PARAM] as MasterData.ItemMaster;
		_masterCharacter = _Data[MASTER_CHARACTER_PARAM] as MasterData.MasterCharcter;

		_shopItem = _Data[SHOP_ITEM_PARAM] as ApiData.ShopItem;

		// At least one master and the shop item are required; otherwise the popup keeps whatever
		// texts and sprites it already had.
		if((_itemMaster == null && _masterCharacter == null) || _shopItem == null)
		{
			return;
		}

		ApiData.UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;

		int beforePayment = 0;
		int afterPayment = 0;
		Sprite moneyIcon = null;

		// payment_type 1 reads coin and 2 reads diamondAll; any other value leaves both amounts at
		// 0 and the money icon null. Example: coin 500 and payment_num 120 show 500 before and 380
		// after.
		if(_shopItem.payment_type == 1)
		{
			beforePayment = userInfo.coin;
			afterPayment = (beforePayment - _shopItem.payment_num); 
			moneyIcon = _coinIcon;
		}
		else if(_shopItem.payment_type == 2)
		{
			beforePayment = userInfo.diamondAll;
			afterPayment = (beforePayment - _shopItem.payment_num);
			moneyIcon = _diamondIcon;
		}

		// obj_kind decides which master supplies the icon and name; a kind matching neither branch
		// leaves both untouched.
		if(_shopItem.obj_kind == (int)ItemIcon.KIND_ITEM)
		{
			ResourceManager.instance.SetupItemIconById(_itemMaster.id, _icon);
			if(_icon.sprite == null)
			{
				_icon.sprite = _defaultIcon;
			}

			// For example, obj_value 3 produces the item name followed by " x 3".
			_itemName.text = _itemMaster.name + " x " + _shopItem.obj_value.ToString();
		}
		else if(_shopItem.obj_kind == (int)ItemIcon.KIND_CHARACTER_PIECE)
		{
			ResourceManager.instance.SetupCharacterPartsNoframeById(_masterCharacter.id, _icon);
			if(_icon.sprite == null)
			{
				_icon.sprite = _defaultIcon;
			}

			_itemName.text = _masterCharacter.name + "の欠片 x " + _shopItem.obj_value.ToString();
		}

		_moneyIcon.sprite = moneyIcon;
		_beforeMoneyText.text = beforePayment.ToString();
		_afterMoneyText.text = afterPayment.ToString();
	}
		
	public void OnClickOk()
	{
		Hide();
	}
}
