/*
 * Fetches the shop list, builds one node per listed item, and shows a countdown to the end of the
 * sale period. GetShopItemList destroys the previous nodes and skips items whose master data is
 * missing. It also records the period bounds, using local midnights when a date string won't
 * parse. It runs at scene start, after a successful purchase, and from Update once the clock
 * leaves the period while no popup is open. _shopItemList also serves as a flag: while it is null,
 * Update neither refreshes nor writes the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemShopScene : SceneBase
{
    [SerializeField]
    private GameObject _itemNodePrefab;

    [SerializeField]
    private Transform _content;

    [SerializeField]
    private Text _refreshTimer;

    private List<ShopItemNode> _nodeList;
    private List<ApiData.ShopList> _shopItemList;

    private DateTime _fromDate;
    private DateTime _toDate;
    private string SERVER_DATE_FORMAT = "yyyy/MM/dd HH:mm:ss";

    private void Awake()
    {
        m_SceneStart = OnStart();
    }

    private IEnumerator OnStart()
    {
        UIManager.DrawShareMenu(true, true, true);

        m_State = SCENE_STATE.READY;
        yield return null;

        yield return StartCoroutine(GetShopItemList());
    }

    private IEnumerator GetShopItemList()
    {
        // Cleared before the first yield, so Update cannot start a second refresh while this
        // request is pending.
        _shopItemList = null;
        yield return StartCoroutine(UserDataManager.instance.RequestShopList());
        if (_nodeList == null)
        {
            _nodeList = new List<ShopItemNode>();
        }
        else
        {
            foreach (ShopItemNode node in _nodeList)
            {
                Destroy(node.gameObject);
            }
            _nodeList.Clear();
        }

        _shopItemList = UserDataManager.instance.Proxy.ShopList;
        // Only the first ShopList entry is used, for its items, its period id and its dates.
        if (_shopItemList == null || _shopItemList.Count <= 0 || _shopItemList[0].shop_item == null)
        {
            _shopItemList = null;
            yield break;
        }

        foreach (ApiData.ShopItem Item in _shopItemList[0].shop_item)
        {
            // Kinds other than item and character piece get no master-data check and are always
            // shown.
            if (Item.obj_kind == (int)ItemIcon.KIND_ITEM)
            {
                MasterData.ItemMaster masterItem = MasterDataManager.instance.GetItemById(Item.obj_id);
                if (masterItem == null) continue;
            }
            else if (Item.obj_kind == (int)ItemIcon.KIND_CHARACTER_PIECE)
            {
                MasterData.MasterCharcter masterChara = MasterDataManager.instance.GetCharaById(Item.obj_id);
                if (masterChara == null) continue;
            }

            var item = GameObject.Instantiate(_itemNodePrefab);
            var node = item.GetComponent<ShopItemNode>();
            // A prefab without ShopItemNode stops building the remaining items.
            if (node == null) break;
            node.gameObject.SetActive(true);
            // Passing false keeps the prefab's local layout instead of its world position.
            node.transform.SetParent(_content, false);
            node.Init(Item, _shopItemList[0].period_id, OnPurchase);
            _nodeList.Add(node);
        }

        _fromDate = new DateTime();
        // If from_date won't parse, the period starts at today's local midnight.
        if (!DateTime.TryParse(_shopItemList[0].shop_info.from_date, out _fromDate))
        {
            DateTime dtToday = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            if (DateTime.Now < dtToday)
            {
                _fromDate = dtToday.AddDays(-1);
            }
            else
            {
                _fromDate = dtToday;
            }
        }

        _toDate = new DateTime();
        // If to_date won't parse, the period ends at the next local midnight, so the period
        // becomes the current day.
        if (!DateTime.TryParse(_shopItemList[0].shop_info.to_date, out _toDate))
        {
            DateTime dtToday = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            if (DateTime.Now < dtToday)
            {
                _toDate = dtToday;
            }
            else
            {
                _toDate = dtToday.AddDays(1);
            }
        }
    }

    public void OnBack()
    {
        SceneDirector.instance.NextScene(Scenes.MAIN);
    }

    private void OnPurchase(object data)
    {
        // Refreshes only when the result dictionary holds PURCHASE_RESULT set to true; other
        // results leave the list unchanged.
        if (data != null && ((Dictionary<string, object>)data).ContainsKey(PopupPurchaseItem.PURCHASE_RESULT) && (bool)((Dictionary<string, object>)data)[PopupPurchaseItem.PURCHASE_RESULT])
        {
            StartCoroutine(GetShopItemList());
        }
    }

    private void Update()
    {
        if (_shopItemList != null)
        {
            if (DateTime.Now < _fromDate || DateTime.Now >= _toDate)
            {
                // The refresh waits until no popup is open, so nodes are not rebuilt behind one.
                if (UIManager.CountPopup() <= 0)
                {
                    StartCoroutine(GetShopItemList());
                    return;
                }
            }

            // Days are dropped: 1 day 2h 3m 4s left displays as 02:03:04.
            TimeSpan dtRefresh = _toDate - DateTime.Now;
            _refreshTimer.text = string.Format("{0}:{1}:{2}",
                dtRefresh.Hours.ToString("00"),
                dtRefresh.Minutes.ToString("00"),
                dtRefresh.Seconds.ToString("00"));
        }
    }
}
