/*
 * Wraps an SEndlessList for the friend screen. It feeds the list FriendListItemData and passes
 * item and heart clicks to the callbacks given to Init. Init must run first: it wires the click,
 * item-creation and end-of-list handlers, fills the list and hides the loading indicator. While
 * SetLoadingAni(true) is in effect, clicks are ignored and list input is blocked. OnReachListEnd
 * only shows the paused indicator; the caller starts and ends loading. Remove and
 * SetAllItemIsHeart change the shared data entries and redraw the items that show them.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendEndlessList : MonoBehaviour
{
    [SerializeField]
    private SEndlessList endlessList;
    [SerializeField]
    private GameObject loading;
    /// <summary>
    /// Found under loading by Init. SetLoadingAni and OnReachListEnd use it, so both need Init to
    /// have run first.
    /// </summary>
    private Animator loadingAni;

    private List<FriendListItemData> datas;
    private OnClickDel onItemClick = null;
    private OnClickDel onItemHeartClick = null;
    public bool IsInLoading { get; private set; }

    /// <summary>
    /// When set, reaching the end of the list shows no loading indicator.
    /// </summary>
    public bool IsAlreadyGetAllData = false;

    public int DataCount { get { return endlessList.DataCount; } }

    public NoParameterDel OnOverListEnd
    {
        set { endlessList.OnOverListEnd = value; }
    }

    /// <summary>
    /// 機能とデータを設定
    /// Setting functions and data
    /// </summary>
    public void Init(List<FriendListItemData> datas, OnClickDel onItemClick, OnClickDel onItemHeartClick)
    {
        this.datas = datas;
        this.onItemClick = onItemClick;
        this.onItemHeartClick = onItemHeartClick;

        // Clicks go through OnClickItem so they can be ignored while loading.
        endlessList.Init(OnClickItem);
        endlessList.OnItemCreate = OnItemCreate;
        endlessList.OnReachListEnd = OnReachListEnd;

        loadingAni = Helper.FindChild<Animator>(loading, "ConnectionWait");
        // Hides the indicator and turns input back on once the list is filled.
        SetDataToList();
        SetLoadingAni(false);
    }

    public void AddDatas(List<FriendListItemData> datas)
    {
        // A List<FriendListItemData> cannot be passed where a List<EndlessListItemData> is
        // expected, so the entries are copied into a list of the base type.
        List<EndlessListItemData> rD = new List<EndlessListItemData>();
        foreach (var d in datas)
        {
            rD.Add(d);
        }

        endlessList.AddDataAtTheEnd(rD);
    }

    public void Remove(string crypted_user_id, bool isFollowerOnly)
    {
        // Entries are matched by crypted_user_id.
        for (int i = 0; i < endlessList.Datas.Count; i++)
        {
            FriendListItemData d = endlessList.Datas[i] as FriendListItemData;
            if (d.FriendSearchResult.crypted_user_id != crypted_user_id)
                continue;

            // If the person still follows the user and isFollowerOnly is false, the entry stays in
            // the list with following and heart cleared, and the item showing it, if any, is
            // redrawn. In every other case the entry is removed.
            if (d.FriendSearchResult.follower == true && !isFollowerOnly)
            {
                d.FriendSearchResult.following = false;
                d.FriendSearchResult.is_heart = false;

                FriendListItem item = FindItem(d);
                if (item != null)
                {
                    item.UpdateUI(d);
                }
            }
            else
            {
                endlessList.RemoveData(i);
                // The loop stops after a removal, so it never walks indexes that RemoveData has
                // shifted.
                break;
            }
        }
    }

    // オンクリック動作置き換え
    // Replace onclick action
    private void OnClickItem(EndlessListItem item)
    {
        // Clicks made during loading are dropped.
        if (IsInLoading) { return; }

        if (onItemClick != null)
        {
            onItemClick(item as FriendListItem);
        }
    }

    // オンクリック動作置き換え
    private void OnClickHeartItem(EndlessListItem item)
    {
        if (IsInLoading) { return; }

        if (onItemHeartClick != null)
        {
            onItemHeartClick(item as FriendListItem);
        }
    }

    /// <summary>
    /// データをリスト化
    /// Convert data to list
    /// </summary>
    private void SetDataToList()
    {
        // Rebuilds the list from scratch. Data is added without redrawing after each entry, then
        // all items are placed and filled once at the end.
        endlessList.ClearAllItem();
        foreach (var d in this.datas)
        {
            endlessList.AddDataWithoutResetUI(d);
        }
        endlessList.ResetAllItemPosAndData();
    }

    private void OnItemCreate(EndlessListItem newItem)
    {
        ((FriendListItem)newItem).OnItemHeartClick = OnClickHeartItem;
    }

    /// <summary>
    /// リストの最後に到達したとき
    /// When the end of the list is reached
    /// </summary>
    private void OnReachListEnd(Vector3 pos)
    {
        if (IsInLoading) { return; }

        // The indicator is shown paused; SetLoadingAni(true) starts its animation. A zero pos
        // leaves the indicator where it was.
        loading.SetActive(!IsAlreadyGetAllData);
        loadingAni.speed = 0.0f;

        if (pos !=  Vector3.zero)
        {
            loading.transform.position = pos;
        }
    }

    /// <summary>
    /// ローディングアニメーションをセット
    /// Set loading animation
    /// </summary>
    public void SetLoadingAni(bool enable)
    {
        if (enable)
        {
            loadingAni.speed = 1.0f;
        }
        else
        {
            loadingAni.speed = 0.0f;
            loading.SetActive(false);
        }
        IsInLoading = enable;
        // Blocking input keeps the list from scrolling or being clicked while data is loading.
        endlessList.ForbidInput(enable);
    }

    public void SetAllItemIsHeart(bool isHeart = false)
    {
        foreach (var d in endlessList.Datas)
        {
            ((FriendListItemData)d).FriendSearchResult.is_heart = isHeart;
        }

        // Redraws the items so the changed heart flags appear.
        endlessList.ResetAllItemPosAndData();
    }

    public void ClearAll()
    {
        endlessList.ClearAllItem();
    }

    private FriendListItem FindItem(FriendListItemData d)
    {
        // Only items in endlessList.Items are searched, so an entry that is not currently shown
        // returns null.
        foreach (var item in endlessList.Items)
        {
            if (((FriendListItemData)item.Data).FriendSearchResult.crypted_user_id == d.FriendSearchResult.crypted_user_id)
                return item as FriendListItem;
        }
        return null;
    }

    public delegate void OnClickDel(FriendListItem item);
}
