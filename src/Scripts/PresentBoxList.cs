/*
 * Builds and drives the present box screen. A dictionary of present entries is filtered into
 * either the unreceived or the received view; each entry becomes a row cloned from a template
 * prefab, and the whole list is rebuilt after every change. Receiving one or all presents goes
 * through the parent PresentBoxListScene after client-side stamina and coin cap checks, and a
 * successful single receive opens a result popup. Static helpers supply those cap checks and
 * display names from master data. PresentBoxListItemData wraps each server present with derived
 * text and a per-device new flag.
 */
using ApiData;
using MasterData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresentBoxList : MonoBehaviour
{
    public Sprite CategoryIcon_System;
    public Sprite CategoryIcon_User;
    public Sprite CategoryIcon_Reward;

    public Sprite ItemIcon_Coin;
    public Sprite ItemIcon_Heart;
    public Sprite ItemIcon_Diamond;
    public Sprite ItemIcon_Character;
    public Sprite ItemIcon_Item1;       // 強化素材
    public Sprite ItemIcon_Item2;       // 護符
    public Sprite ItemIcon_Item3;       // 地図
    public Sprite ItemIcon_Item4;       // 封印
    public Sprite ItemIcon_Item5;       // エッグ(アグノス)
    public Sprite ItemIcon_Item6;       // エッグ(デネボラ)
    public Sprite btnGotImage_Got;
    public Sprite btnGotImage_NotGet;

    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private GameObject btnGetAll;
    [SerializeField]
    private Text txtCount;
    [SerializeField]
    private Image btnGot;
    [SerializeField]
    private Text btnGotTxt;
    [SerializeField]
    private Text txtTop;

    /// <summary>
    /// Holds every instantiated row so that ClearAllItem can destroy them all before each rebuild.
    /// </summary>
    private List<GameObject> _presentList = new List<GameObject>();

    /// <summary>
    /// This is the same dictionary instance passed to Init, so changes the scene makes to its
    /// entries appear on the next rebuild.
    /// </summary>
    Dictionary<int, PresentBoxListItemData> datas;
    PresentBoxListScene presentBoxListScene;
    /// <summary>
    /// True shows unreceived presents and false shows received ones. The toggle label always names
    /// the other list.
    /// </summary>
    bool IsShowNotGetData = true;
    /// <summary>
    /// Cleared on the first switch to the received list, so the server fetch of received presents
    /// runs at most once per instance.
    /// </summary>
    bool isFirstOpenGotList = true;
    /// <summary>
    /// Vertical offset, in UI units, that ShowTopText applies to content while the header text is
    /// visible.
    /// </summary>
    float topTextHeight = 38;

    /// <summary>
    /// TEST
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        // Test data is loaded here only in the scene named WWTest_Scene, and all icons finish
        // loading before Init builds the list. With no parent scene, the back, get-all and row
        // clicks do nothing.
        if (this.gameObject.scene.name == "WWTest_Scene")
        {
            datas = PresentBoxListScene.GetTestDatas();
            yield return StartCoroutine(SetIconSprite(datas));
            Init(ref datas, null);
        }
    }

    #region Public
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="datas">プレゼントボックスデータ</param>
    /// <param name="presentBoxListScene">親</param>
    public void Init( ref Dictionary<int, PresentBoxListItemData> datas, PresentBoxListScene presentBoxListScene )
    {
        this.presentBoxListScene = presentBoxListScene;
        this.datas = datas;

        // The get-all button and the toggle label follow the current view: unreceived shows the
        // button, and the label names the received list.
        btnGetAll.SetActive(IsShowNotGetData);
        btnGotTxt.text = (IsShowNotGetData ? "受け取り済み" : "未受け取り");

        SetDataToList();
    }
    /// <summary>
    /// 戻る
    /// </summary>
    public void OnClick_Back()
    {
        if (presentBoxListScene != null)
            presentBoxListScene.BackToMenu();
    }
    /// <summary>
    /// 未受け取り/受け取り済みリスト切り替え
    /// </summary>
    public void OnClick_ShowChangeDataType()
    {
        IsShowNotGetData = !IsShowNotGetData;
        btnGot.sprite = IsShowNotGetData ? btnGotImage_Got : btnGotImage_NotGet;

        // 未受け取りの時のみ[未受け取りXXXコ]を表示する
        txtCount.transform.parent.gameObject.SetActive(IsShowNotGetData? true : false);

        string txtGotList = IsShowNotGetData ? "受け取り済み" : "未受け取り";

        // 初めて→未受け取りリストを開く時のみ今までの受け取り済みのプレゼントをサーバーから持ってくる
        if (!IsShowNotGetData && isFirstOpenGotList && presentBoxListScene != null)
        {
            isFirstOpenGotList = false;
            // The rebuild runs inside the callback, so the list is built only after the received
            // presents arrive. txtGotList is computed before the request is made.
            presentBoxListScene.GetPresentReceivedList(delegate ()
            {
                btnGetAll.SetActive(IsShowNotGetData);
                btnGotTxt.text = txtGotList;
                SetDataToList();
            });
        }
        else
        {
            btnGetAll.SetActive(IsShowNotGetData);
            btnGotTxt.text = txtGotList;
            SetDataToList();
        }
    }
    /// <summary>
    /// 一括受け取り
    /// </summary>
    public void OnClick_GetAll()
    {
        // Nothing is requested when the last rebuild counted zero rows; the count is compared as
        // text.
        if (presentBoxListScene == null || txtCount.text == "0") return;

        presentBoxListScene.GetAllNotGetPresent(delegate (bool isSuccess, List<ApiData.PresentReceive> prResult)
        {
            if (isSuccess)
            {
                // The list is rebuilt first and the count then recomputed from all entries, so
                // presents just received drop out of the unreceived view.
                SetDataToList();
                RefreshNotGetCount();

                AudioManager.PlayEffect(AudioConstants.SE(SE.SE5_COMMON_GET_ITEM));
            }
        });
    }
    /// <summary>
    /// 受け取り済みリストの時にトップ説明文を表示
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowTopText(bool isShow)
    {
        txtTop.transform.parent.gameObject.SetActive(isShow);

        // Showing the header moves content down by topTextHeight, to (0, -38) with the default
        // value; hiding it puts content back at zero.
        if (isShow)
            content.anchoredPosition = new Vector2(0, -topTextHeight);
        else
            content.anchoredPosition = Vector2.zero;
    }

    #endregion

    #region Private
    /// <summary>
    /// 各リストをクリックした時に呼ばれる
    /// </summary>
    /// <param name="item"></param>
    void OnClickItem_Get(EndlessListItem item)
    {
        if (presentBoxListScene == null)
            return;

        PresentBoxListItem pItem = item as PresentBoxListItem;
        PresentBoxListItemData presentListData = (PresentBoxListItemData)item.Data;

        // スタミナがいっぱいか確認する
        if (IsOverHeartLimit(presentListData))
        {
            // Stamina and coin caps are checked on the client before any request. A present that
            // would exceed either cap only shows a message, and the entry stays in the box.
            Helper.ShowPopupCommon("プレゼント受け取り", "スタミナがMAXの為、受け取ることができませんでした", null);
            return;
        }
        // メダルがいっぱいか確認する
        if (IsOverDiamondLimit(presentListData))
        {
            Helper.ShowPopupCommon("プレゼント受け取り", "タツノコインの所持上限を超えてしまう為、\n受け取ることができませんでした", null);
            return;
        }

        presentBoxListScene.GetOneNotGetPresent(presentListData, delegate (bool isSuccess, List<ApiData.PresentReceive> prResult) {

            if (!isSuccess)
                return;

            // ポップアップ
            pItem.SetData(pItem.Data, pItem.DataIndex);
            // SetData on the clicked row redraws it from its updated data before the result popup
            // opens.
            RefreshNotGetCount();

            // 各アイテムのデータ
            PresentBoxListItemData data = (PresentBoxListItemData)item.Data;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param["comment"] = data.txtContent;
            param["count"] = data.Count;
            param["icon"] = data.ItemIcon;

            // Only character presents look up the granted character in the server result, matched
            // by present ID. Other kinds send an empty name and ID.
            ItemIcon itemIconNum = (ApiData.ItemIcon)data.PresentData.obj.obj_kind;
            if (itemIconNum == ItemIcon.KIND_CHARACTER)
            {
                ApiData.Chara userChara;
                param["charaName"] = GetCharaName(data.ID, out userChara, prResult);
                param["charaID"] = userChara.chara_id;
                param["chara"] = userChara;
            }
            else
            {
                param["charaName"] =  string.Empty;
                param["charaID"] = string.Empty;
            }

            param["itemIcon"] = itemIconNum;
            param["time"] = data.txtTimeLimit;
            param["itemID"] = data.PresentData.obj.obj_id;
            
            // The list is rebuilt after the popup opens, which also destroys the clicked row, so a
            // second tap on that row cannot send another request.
            UIManager.ShowPopup("PopupGetPresent", param);

            // 一瞬リストを消す（二重クリック対策）
            SetDataToList();
        });
    }

    /// <summary>
    /// イメージのデータ読み込み
    /// </summary>
    /// <param name="datas"></param>
    public IEnumerator SetIconSprite(Dictionary<int, PresentBoxListItemData> datas)
    {
        // Icons load one entry at a time, each yield waiting for UIManager.GetIconSprite. The same
        // sprite is stored as both the item icon and the category icon.
        foreach (var pData in datas)
        {
            yield return UIManager.GetIconSprite(pData.Value.PresentData.obj.obj_kind, pData.Value.PresentData.obj.obj_id,
                (sprite) =>
                {
                    pData.Value.ItemIcon = sprite;
                    pData.Value.CategoryIcon = sprite;
                });
        }
    }

    /// <summary>
    /// リストにセットする
    /// </summary>
    void SetDataToList()
    {
        // Every rebuild destroys all rows and recreates them from datas, so row objects are never
        // reused.
        ClearAllItem();

        // 数だけアイテムを作る
        int count = 0;
        foreach (var item in datas)
        {
            // 受け取れないで残っている
            if (item.Value == null)
            {
                Debug.LogError("PresentBoxList -> SetDataToList(...) data is null...");
                continue;
            }

            if (IsShowNotGetData)
            {
                // 未受け取りのもののみ表示
                if (item.Value.IsGot == false && item.Value != null)
                {
                    // CheckIsNew marks the ID as seen, so a present is flagged new only the first
                    // time it is listed on this device. Received entries are not checked.
                    item.Value.IsNew = PresentBoxListItemData.CheckIsNew(item.Value.ID);
                    AddItem(item.Value);
                    count++;
                }
            }
            else
            {
                // 受け取り済みのものは好きだけ
                if (item.Value.IsGot == true && item.Value != null)
                {
                    AddItem(item.Value);
                    count++;
                }
            }
        }


        // In the unreceived view this is the unreceived total. In the received view it counts
        // received rows, but the count bar is hidden there.
        txtCount.text = count.ToString();

        // 未受け取りのリストを表示している時に受け取っていたのが0だったらいっそ隠す
        if (IsShowNotGetData)
            txtCount.transform.parent.gameObject.SetActive(count == 0 ? false : true);
    }

    void ClearAllItem()
    {
        for (int i = 0; i < _presentList.Count; i++)
        {
            Destroy(_presentList[i]);
        }
        _presentList.Clear();
    }

    void AddItem(PresentBoxListItemData data)
    {
        PresentBoxListItem item = null;

        // itemPrefab serves only as a template, and each row's click event is routed to
        // OnClickItem_Get.
        item = Instantiate(this.itemPrefab).GetComponent<PresentBoxListItem>();
        item.Init();
        item.SetData(data, this.datas.Count - 1);
        // Parenting the copy under the prefab's parent first gives it the prefab's local position.
        // The later SetParent with false keeps those local values under content.
        item.transform.SetParent(itemPrefab.transform.parent);
        item.transform.localPosition = itemPrefab.transform.localPosition;
        item.transform.localScale = Vector3.one;
        item.gameObject.SetActive(true);
        item.OnClick += OnClickItem_Get;

        RectTransform rectTransform = item.GetComponent<RectTransform>();
        Vector2 pos = rectTransform.anchoredPosition;

        item.transform.SetParent(content, false);
        _presentList.Add(item.gameObject);
    }
    /// <summary>
    /// Counts unreceived entries across the whole dictionary, whichever view is shown.
    /// </summary>
    private void RefreshNotGetCount()
    {
        int count = 0;
        foreach (var item in datas)
        {
            if (item.Value.IsGot == false)
            {
                count++;
            }
        }

        this.txtCount.text = count.ToString();
    }



    #endregion

    #region Static

    /// <summary>
    /// プレゼントボックスの現在収得アイテム数が最大なのをチェック
    /// プレゼントボックスは受け取れなくてもここでストップ！になる
    /// </summary>
    /// <param name="newGetCount"></param>
    /// <returns></returns>
    public static bool IsOverHeartLimit(int newGetCount)
    {
        UserInfo userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;

        // Receiving may bring stamina exactly to the maximum but not past it: with heart 95 and
        // max_heart 100, 5 passes and 6 is refused.
        if (userInfo.heart + newGetCount > userInfo.max_heart)
            return true;
        else
            return false;
    }
    /// <summary>
    /// プレゼントボックスの現在収得アイテム数が最大なのをチェック
    /// プレゼントボックスは受け取れなくてもここでストップ！になる
    /// </summary>
    /// <param name="pData"></param>
    /// <returns></returns>
    public static bool IsOverHeartLimit(PresentBoxListItemData pData)
    {
        // Any kind other than stamina, or missing user info, counts as within the limit.
        if ((ItemIcon)pData.PresentData.obj.obj_kind != ItemIcon.KIND_HEART
            || StaticMonoBehaviour<UserDataManager>.instance.Proxy == null || StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData == null)
            return false;

        return IsOverHeartLimit(pData.Count);
    }
    /// <summary>
    /// プレゼントボックスの現在収得アイテム数が最大なのをチェック
    /// プレゼントボックスは受け取れなくてもここでストップ！になる
    /// </summary>
    /// <param name="newGetCount"></param>
    /// <returns></returns>
    public static bool IsOverDiamondLimit(int newGetCount)
    {
        UserInfo userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
        // The cap is the paid maximum plus the free maximum from server config, each parsed from
        // text; Int32.Parse throws if either value is not an integer. With 1000 and 500 the cap is
        // 1500, so holding 1490 and receiving 20 is refused.
        int DiamondLimit = Int32.Parse(StaticMonoBehaviour<MasterDataManager>.instance.GetServerConfig(SERVER_CONFIG_ID.DIAMOND_MAX_PAY).value)
            + Int32.Parse(StaticMonoBehaviour<MasterDataManager>.instance.GetServerConfig(SERVER_CONFIG_ID.DIAMOND_MAX_FREE).value);

        if (userInfo.diamondAll + newGetCount > DiamondLimit)
            return true;
        else
            return false;
    }
    /// <summary>
    /// プレゼントボックスの現在収得アイテム数が最大なのをチェック
    /// プレゼントボックスは受け取れなくてもここでストップ！になる
    /// </summary>
    /// <param name="pData"></param>
    /// <returns></returns>
    public static bool IsOverDiamondLimit(PresentBoxListItemData pData)
    {
        // Only coin presents are checked; other kinds, or missing user info, count as within the
        // limit.
        if ((ItemIcon)pData.PresentData.obj.obj_kind != ItemIcon.KIND_DIAMOND 
            || StaticMonoBehaviour<UserDataManager>.instance.Proxy == null || StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData == null)
            return false;

        return IsOverDiamondLimit(pData.Count);
    }

    /// <summary>
    /// アイテムアイコンを名前に変更する
    /// </summary>
    /// <param name="obj_id">キャラや強化の時に使えるかもしれない</param>
    /// <returns></returns>
    public static string ItemIconToName(ItemIcon itemIcon, int obj_id)
    {
        // Currencies have fixed display names. Characters, items and pieces are looked up in
        // master data, and any other kind returns "no name ...".
        switch (itemIcon)
        {
            case ItemIcon.KIND_COIN: return "ゴーゴーメダル";
            case ItemIcon.KIND_HEART : return "スタミナ";
            case ItemIcon.KIND_DIAMOND: return "タツノコイン";
            case ItemIcon.KIND_CHARACTER : return GetCharacterName(obj_id);
            case ItemIcon.KIND_ITEM: return GetItemName(obj_id);
            case ItemIcon.KIND_CHARACTER_PIECE: return GetCharacterPartsName(obj_id);
            default : return "no name ...";
        }
    }
    /// <summary>
    /// アイテム名取得
    /// </summary>
    /// <param name="itemID"></param>
    public static string GetItemName(int itemID)
    {
        List<ItemMaster> itemmsters = StaticMonoBehaviour<MasterDataManager>.instance.GetItemMaster();
        // Linear search of the item master; an unknown ID returns "...".
        foreach (var item in itemmsters)
        {
            if(item.id == itemID)
                return item.name;
        }
        return "...";
    }
    /// <summary>
    /// キャラ名取得
    /// </summary>
    /// <param name="obj_id"></param>
    public static string GetCharacterName(int obj_id)
    {
        MasterData.MasterCharcter data = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(obj_id);
        if (data == null) return "...";

        return data.name;
    }
    /// <summary>
    /// キャラのパーツ名取得
    /// </summary>
    /// <param name="obj_id"></param>
    public static string GetCharacterPartsName(int obj_id)
    {
        // An unknown character yields "...の欠片", because GetCharacterName returns "..." when the
        // master record is missing.
        return GetCharacterName(obj_id) + "の欠片";
    }
    string GetCharaName(int preseID, out ApiData.Chara chara, List<ApiData.PresentReceive> prResult)
    {
        chara = null;
        // プレゼントからキャラのIDを取ってくる
        foreach (var data in prResult)
        {
            // The first received entry whose id equals the present ID supplies the character. With
            // no match, chara stays null and the returned name is empty.
            if (data.id == preseID)
            {
                chara = data.chara;
                break;
            }
        }
        // nullチェック
        MasterData.MasterCharcter charaMaster = null;
        if(chara != null)
            charaMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(chara.chara_id);

        if (charaMaster != null)
            return charaMaster.name;
        else
            return string.Empty;
    }


    #endregion
}


/// <summary>
/// Wraps one server PresentData for a list row. The icons are filled in by
/// PresentBoxList.SetIconSprite, and IsNew by SetDataToList.
/// </summary>
public class PresentBoxListItemData : EndlessListItemData
{
    public PresentData PresentData;
    public Sprite CategoryIcon;
    public Sprite ItemIcon;
    public bool IsNew = true;


    public int ID { get { return PresentData.id; } }
    public string txtTitle { get { return PresentData.title; } }
    public string txtContent { get { return PresentData.comment; } }
    /// <summary>
    /// Both timestamps are parsed with DateTime.Parse on every read and shown as month/day
    /// hour:minute. An unparsable string throws FormatException.
    /// </summary>
    public string txtTimeLimit {get{ return DateTime.Parse(PresentData.to_date).ToString("MM/dd HH:mm"); } }
    public string txtTimeReceived { get { return DateTime.Parse(PresentData.update_date).ToString("MM/dd HH:mm"); } }
    public int Count { get { return PresentData.obj.obj_value; } }
    /// <summary>
    /// Status 0 means not yet received, and any other value counts as received.
    /// </summary>
    public bool IsGot { get { return PresentData.status == 0 ? false : true; } }


    public override int GetID()
    {
        return ID;
    }

    static public bool CheckIsNew( int presentID )
    {
        // The flag is kept in PlayerPrefs under "presentID" plus the ID, for example
        // "presentID42". The first call stores 1 and returns true, and every later call returns
        // false.
        string key = "presentID" + presentID;
        int result = PlayerPrefs.GetInt(key, 0);
        if (result == 0)
        {
            PlayerPrefs.SetInt(key, 1);
            return true;
        }
            

        return false;
    }

}
