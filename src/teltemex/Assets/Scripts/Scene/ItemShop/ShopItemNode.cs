/*
 * Shows one shop entry and opens the purchase popup for it. Init must run first. It stores the
 * shop item, period id and callback, and it looks up the master record for either an item or a
 * character piece. OnClickPurchase later packs those records into the popup's parameters and hands
 * the callback to the popup unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムショップの商品1つ（アイコン・名前・個数・価格・残り数と購入ボタン）
/// </summary>
public class ShopItemNode : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private Text _valueText;
    [SerializeField]
    private Image _moneyIcon;
    [SerializeField]
    private Text _priceText;
    [SerializeField]
    private Text _remainText;
    [SerializeField]
    private EffectButton _purchaseButton;
    public Sprite _coinIcon;
    public Sprite _diamondIcon;

    private ApiData.ShopItem _shopItem;
    private int _periodId;
    private Action<object> _onPurchase;
    private MasterData.ItemMaster _itemMaster;
    private MasterData.MasterCharcter _masterCharacter;

    public void Init(ApiData.ShopItem shopItem, int periodId, Action<object> onPurchase)
    {
        _shopItem = shopItem;
        _periodId = periodId;
        _onPurchase = onPurchase;

        // Only these two kinds set the name and icon. For any other obj_kind, neither master is
        // looked up and the name and icon are left as they were.
        if (_shopItem.obj_kind == (int)ItemIcon.KIND_ITEM)
        {
            _itemMaster = MasterDataManager.instance.GetItemById(_shopItem.obj_id);
            _nameText.text = _itemMaster.name;
            ResourceManager.instance.SetupItemIconById(_itemMaster.id, _icon);
        }
        else if (_shopItem.obj_kind == (int)ItemIcon.KIND_CHARACTER_PIECE)
        {
            _masterCharacter = MasterDataManager.instance.GetCharaById(_shopItem.obj_id);
            _nameText.text = _masterCharacter.name + "の欠片";
            ResourceManager.instance.SetupCharacterPartsNoframeById(_masterCharacter.id, _icon);
        }

        _valueText.text = "x" + _shopItem.obj_value;
        // payment_type 1 shows the coin sprite; every other value shows the diamond sprite.
        _moneyIcon.sprite = _shopItem.payment_type == 1 ? _coinIcon : _diamondIcon;
        _priceText.text = _shopItem.payment_num.ToString();
        // Shows the remaining count over the limit, for example 2/5. The purchase button is active
        // only while remain is above 0.
        _remainText.text = _shopItem.remain + "/" + _shopItem.limit;
        _purchaseButton.SetButtonActive(_shopItem.remain > 0);
    }

    /// <summary>購入ボタン：購入確認を開く</summary>
    public void OnClickPurchase()
    {
        var param = new Dictionary<string, object>();
        // Both master keys are set on every click; on a node that has been through Init once, only
        // the master matching obj_kind is non-null.
        param[PopupPurchaseItem.ITEM_MASTER_PARAM] = _itemMaster;
        param[PopupPurchaseItem.MASTER_CHARACTER_PARAM] = _masterCharacter;
        param[PopupPurchaseItem.SHOP_ITEM_PARAM] = _shopItem;
        param[PopupPurchaseItem.PERIOD_ID_PARAM] = _periodId;
        UIManager.ShowPopup("PopupPurchaseItem", param, _onPurchase);
    }
}
