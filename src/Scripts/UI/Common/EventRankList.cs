/*
 * Drives a ranking list on top of a scrolling list component: Init stores the entries and click
 * handler, wires the list's create, click and end-reached callbacks, fills the list and hides the
 * loading indicator. Init must run before any other call, since the others use the animator and
 * callbacks it sets up. IsInLoading, set through SetLoadingAni, blocks item clicks and end-of-list
 * handling and also forbids list input. More pages are appended with AddDatas, and OnLastItemReach
 * reports when an item takes new data while scrolling toward later entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Cute;

public class EventRankList : MonoBehaviour
{
    public delegate void OnClickDel(EventRankListItem item);

    [SerializeField]
    private SEndlessList endlessList;

    [SerializeField]
    private GameObject loading;
    private Animator loadingAni;

    private List<EventRankListItemData> datas;

    /// <summary>
    /// When true, reaching the list end leaves the loading indicator hidden.
    /// </summary>
    public bool IsAlreadyGetAllData = false;

    private OnClickDel onItemClick = null;

    /// <summary>
    /// Raised with the new data index each time an item is recycled to show a later entry.
    /// </summary>
    public EndlessListItem.OnItemDataSwitchDel OnLastItemReach = null;
    private bool isShowHighIcon = false;

    public int DataCount
    {
        get
        {
            return endlessList.DataCount;
        }
    }

    public NoParameterDel OnOverListEnd
    {
        set
        {
            endlessList.OnOverListEnd = value;
        }
    }

    public bool IsInLoading { get; private set; }

    /// <summary>
    /// The order matters: loadingAni must be found before SetLoadingAni writes its speed, and
    /// SetDataToList reads the datas field that was just stored.
    /// </summary>
    public void Init(List<EventRankListItemData> datas, bool isShowHighIcon, OnClickDel onItemClick)
    {
        this.isShowHighIcon = isShowHighIcon;
        this.datas = datas;
        this.onItemClick = onItemClick;
        endlessList.Init(OnClickItem);
        endlessList.OnItemCreate = OnItemCreate;
        endlessList.OnReachListEnd = OnReachListEnd;
        loadingAni = loading.FindChild<Animator>("ConnectionWait");
        SetDataToList();
        SetLoadingAni(false);
    }

    /// <summary>
    /// Coroutine that refreshes items from top to bottom, one every 0.01 seconds; it casts each
    /// item and its Data to the ranking types and reads RankingFriend.user_id, so neither may be
    /// null.
    /// </summary>
    public IEnumerator UpdateAllItemUI()
    {
        List<EndlessListItem> items = endlessList.GetItemsSortByY();
        foreach (EventRankListItem item in items)
        {
            EventRankListItemData eData = item.Data as EventRankListItemData;
            item.UpdateUI(eData.Ranking, eData.EventCoin, eData.Name, eData.FrontCharaID, eData.IsFrontEvolution, eData.RankingFriend.user_id);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Clicks that arrive while loading are dropped.
    /// </summary>
    private void OnClickItem(EndlessListItem item)
    {
        if (IsInLoading)
        {
            return;
        }
        if (onItemClick != null)
        {
            onItemClick(item as EventRankListItem);
        }
    }

    /// <summary>
    /// Copies into a list of the base type because List&lt;T&gt; is not covariant, then appends
    /// after the existing entries.
    /// </summary>
    public void AddDatas(List<EventRankListItemData> datas)
    {
        List<EndlessListItemData> temp = new List<EndlessListItemData>();
        foreach (var i in datas)
            temp.Add(i);
        endlessList.AddDataAtTheEnd(temp);
    }

    /// <summary>
    /// Enabling only restarts the animation and does not show the indicator; disabling both pauses
    /// and hides it.
    /// </summary>
    public void SetLoadingAni(bool enable)
    {
        if (enable)
        {
            loadingAni.speed = 1;
        }
        else
        {
            loadingAni.speed = 0;
            loading.SetActive(false);
        }

        IsInLoading = enable;
        endlessList.ForbidInput(enable);
    }

    /// <summary>
    /// Shows the indicator at a fixed world position and runs its animation, but leaves IsInLoading
    /// and input unchanged.
    /// </summary>
    public void ClearAll()
    {
        endlessList.ClearAllItem();
        loading.transform.position = new Vector3(-5f, 4f, 0f);
        loading.SetActive(true);
        loadingAni.speed = 1;
    }

    /// <summary>
    /// Adds every entry without per-item resets, then one reset binds and stacks all pooled views
    /// from the top.
    /// </summary>
    private void SetDataToList()
    {
        endlessList.ClearAllItem();
        foreach (EventRankListItemData i in datas)
        {
            endlessList.AddDataWithoutResetUI(i);
        }
        endlessList.ResetAllItemPosAndData();
    }

    /// <summary>
    /// Called for each pooled view as it is created, so the high-score icon and last-item hook are
    /// applied once per view.
    /// </summary>
    void OnItemCreate(EndlessListItem newItem)
    {
        if (isShowHighIcon)
        {
            (newItem as EventRankListItem).ChangeToHighScoreIcon();
        }
        newItem.OnLastItemDataSet = OnLastItemDataSet;
    }

    private void OnLastItemDataSet(int dataIndex)
    {
        if (OnLastItemReach != null)
        {
            OnLastItemReach.Invoke(dataIndex);
        }
    }

    /// <summary>
    /// The indicator is shown only if more data may still come, paused until SetLoadingAni(true); a
    /// zero position keeps its current place.
    /// </summary>
    void OnReachListEnd(Vector3 pos)
    {
        if (IsInLoading)
        {
            return;
        }
        loading.SetActive(!IsAlreadyGetAllData);
        loadingAni.speed = 0;
        if (pos != Vector3.zero)
            loading.transform.position = pos;
    }
}
