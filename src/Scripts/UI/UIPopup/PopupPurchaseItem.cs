/*
 * Purchase confirmation for a shop item or character piece. It shows the price and the balance
 * before and after, and either reports a shortage or runs the buy request. The outcome is written
 * into m_Data under "purchased". After a buy attempt it refreshes user info and the matching
 * inventory, and a diamond top-up closes back into UpdateInfo to recompute the balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PopupPurchaseItem : UIPopup
{
	public static readonly string ITEM_MASTER_PARAM = "item_master";
	public static readonly string MASTER_CHARACTER_PARAM = "master_character";
	public static readonly string SHOP_ITEM_PARAM = "shop_item";
	public static readonly string PERIOD_ID_PARAM = "period_id";
	public static readonly string PURCHASE_RESULT = "purchased"; // 購入結果

	public Sprite _defaultIcon;
	[SerializeField]
	private Image _icon;
    [SerializeField]
    private Image _valueIcon;
    [SerializeField]
    private Text _valueText;
    [SerializeField]
    private Image _moneyIcon;
    [SerializeField]
    private Text _beforeMoneyText;
    [SerializeField]
    private Text _afterMoneyText;
    [SerializeField]
    private EffectButton _purchaseButton;
    public Sprite _coinIcon;
    public Sprite _diamondIcon;

    private MasterData.ItemMaster _itemMaster;
	private MasterData.MasterCharcter _masterCharacter;
	private ApiData.ShopItem _shopItem;
    private int _periodId;
    private int _beforeMoney;
    private int _afterMoney;

    private Coroutine _purchaseItemCoroutine;

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
	{
		base.Init(_Data, _CallBackOnDone);

		// All four keys must exist because the indexer throws on a missing key. The period id must
		// be an int.
		_itemMaster = _Data[ITEM_MASTER_PARAM] as MasterData.ItemMaster;
		_masterCharacter = _Data[MASTER_CHARACTER_PARAM] as MasterData.MasterCharcter;
		_shopItem = _Data[SHOP_ITEM_PARAM] as ApiData.ShopItem;
		_periodId = (int)_Data[PERIOD_ID_PARAM];

    	// Needs the shop item and at least one of the item or character master. Without them the
    	// popup opens with its labels unset.
    	if ( ( _itemMaster == null && _masterCharacter == null ) || _shopItem == null)
        {
            return;
        }

        UpdateInfo();

	}

    void UpdateInfo()
    {
        ApiData.UserInfo userInfo = UserDataManager.instance.Proxy.UserInfoData;

        Sprite paymentIcon = null;
        // Payment type 1 is coin and 2 is the full diamond count. Any other type keeps the
        // previous _beforeMoney and a null icon.
        if (_shopItem.payment_type == 1)
        {
            _beforeMoney = userInfo.coin;
            paymentIcon = _coinIcon;
        }
        else if (_shopItem.payment_type == 2)
        {
            _beforeMoney = userInfo.diamondAll;
            paymentIcon = _diamondIcon;
        }

        // With stock left the balance after buying is the current one minus the price, so 500
        // coins with a price of 300 gives 200, which may go negative. Out of stock keeps the
        // balance and disables the button.
        if (_shopItem.remain > 0)
        {
            _afterMoney = _beforeMoney - _shopItem.payment_num;
            _purchaseButton.SetButtonActive(true);
        }
        else
        {
            _afterMoney = _beforeMoney;
            _purchaseButton.SetButtonActive(false);
        }

        if (_shopItem.obj_kind == (int)ItemIcon.KIND_ITEM)
        {
            // Uses the item master id here and the character master id for pieces. A null sprite
            // falls back to the default icon.
            ResourceManager.instance.SetupItemIconById( _itemMaster.id, _icon);
            if ( _icon.sprite == null )
                _icon.sprite = _defaultIcon;
        }
        else if (_shopItem.obj_kind == (int)ItemIcon.KIND_CHARACTER_PIECE)
        {
            ResourceManager.instance.SetupCharacterPartsNoframeById( _masterCharacter.id, _icon );
            if (_icon.sprite == null)
                _icon.sprite = _defaultIcon;
        }

        _valueIcon.sprite = paymentIcon;
        _valueText.text = "x" + _shopItem.payment_num;

        _moneyIcon.sprite = paymentIcon;
        _beforeMoneyText.text = _beforeMoney.ToString();
        _afterMoneyText.text = _afterMoney.ToString();
    }


    public void OnClickPurchase()
    {
        // A negative balance after buying means the price is not affordable. Coin shortages only
        // get a notice, while diamond shortages offer a top-up.
        if (_afterMoney < 0)
        {
            if (_shopItem.payment_type == 1)
            {
                var p = new Dictionary<string, object>();
                p["title"] = "ゴーゴーメダル不足";
                p["message"] = string.Format("ゴーゴーメダルが不足しています\n<所持ゴーゴーメダル>\n{0}個", _beforeMoney);
                p["type"] = 0;
                UIManager.ShowPopup("PopupCommon", p, null);
            }
            else if (_shopItem.payment_type == 2)
            {
                var p = new Dictionary<string, object>();
                p["message"] = "タツノコインが不足しております。\nタツノコインを購入しますか？";
                UIManager.ShowPopup("PopupShortageDiamond", p, delegate (object data)
                {
                    if (data != null)
                    {
                        var d = (Dictionary<string, object>)data;
                        if (d.ContainsKey("confirm"))
                        {
                            // Only an explicit confirm of true opens the diamond shop, after a 0.5
                            // s delay by method name.
                            if ((bool)d["confirm"])
                            {
                                Invoke("OpenMenuBuyDiamond", 0.5f);
                            }
                        }
                    }
                });
            }
        }
        else
        {
            // The stored coroutine handle ignores repeated taps while a purchase is in flight.
            if (_purchaseItemCoroutine == null)
            {
                _purchaseItemCoroutine = StartCoroutine(PurcheseItem());
            }
        }
    }

    public void OnClickNo()
    {
        m_Data[PURCHASE_RESULT] = false;
        Hide();
    }

    IEnumerator PurcheseItem()
    {
        yield return StartCoroutine(UserDataManager.instance.RequestShopBuy(_shopItem.shop_id, _periodId, _shopItem.item_id));

        // The purchase result is read from the proxy after the request coroutine finishes.
        if (UserDataManager.instance.Proxy.ShopBuy)
        {
            var param = new Dictionary<string, object>();
            param[PopupPurchaseItemSuccess.ITEM_MASTER_PARAM] = _itemMaster;
            param[PopupPurchaseItemSuccess.MASTER_CHARACTER_PARAM] = _masterCharacter;
            param[PopupPurchaseItemSuccess.SHOP_ITEM_PARAM] = _shopItem;

            UIManager.ShowPopup("PopupPurchaseItemSuccess", param, null);
			m_Data[PURCHASE_RESULT] = true;

        }
        else
        {
			var param = new Dictionary<string, object>();
            param["title"] = "購入失敗";
            param["message"] = "アイテムの購入に失敗しました。";
            param["type"] = 0;
            UIManager.ShowPopup("PopupCommon", param, null);
			m_Data[PURCHASE_RESULT] = false;
		}

        // Runs on CoroutineProcessor rather than this popup, so the refresh is not tied to this
        // popup once it hides.
        CoroutineProcessor.Start(FetchUserAndItemInfo());

        Hide();
        // Clears the handle so a later purchase can start.
        _purchaseItemCoroutine = null;
    }

    IEnumerator FetchUserAndItemInfo()
    {
        HTTPPacket packet = UserDataManager.instance.FetchUserInfo();

        // Polls once per second. The header updates after the user info request finishes, whatever
        // its result.
        while (packet.isBusy)
        {
            yield return new WaitForSeconds(1.0f);
        }

        UIManager.UpdateHeaderMenu();

        // Reloads only the inventory that matches the bought object kind.
        if (_shopItem.obj_kind == (int)ItemIcon.KIND_ITEM)
        {
            yield return CoroutineProcessor.Start(UserDataManager.instance.RequestUserItems());
        }
        else if (_shopItem.obj_kind == (int)ItemIcon.KIND_CHARACTER_PIECE)
        {
            yield return CoroutineProcessor.Start(UserDataManager.instance.RequestCharacterPieceAll());
        }
    }

    public void OpenMenuBuyDiamond()
    {
        UIManager.OpenMenuBuyDiamond(OnClosedBuyDiamondMenu);
    }

    /// <summary>
    /// Recomputes the balances and the button state after the diamond shop closes, whatever it
    /// returns.
    /// </summary>
    private void OnClosedBuyDiamondMenu(object result)
    {
        UpdateInfo();
    }
}
