/*
 * Defines a single row view for the pooled scrolling list, holding one data entry and its index in
 * the full list. The list calls PBLIUpdate with the scroll delta; when the row has moved past the
 * top or bottom of the viewport it jumps to the other end and takes the entry onePageCount + 1
 * positions further on, as long as that index exists. IsOut and IsOut_ItemLessThenOnePage report
 * overscroll only where no such entry remains. Init must run before any position method, because
 * they all use RectTransform.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EndlessListItem : MonoBehaviour
{
    /// <summary>
    /// Tells which way the rows are displaced past their limit: UpOut above their start, DownOut
    /// below their end.
    /// </summary>
    public enum OutStatus
    {
        None = 0,
        UpOut = 1,
        DownOut = 2
    }

    public delegate void OnClickDel(EndlessListItem item);

    public delegate void OnItemDataSwitchDel(int dataIndex);

    public delegate void OnLongTapDel(int index);

    public EndlessListItem.OnLongTapDel OnLongTap = null;

    public EndlessListItem.OnClickDel OnClick = null;

    public EndlessListItem.OnItemDataSwitchDel OnLastItemDataSet = null;

    private EndlessListItemData data;

    //when items count larger then onepage count,index will change,using data[index] to use correct data
    protected int dataIndex = 0;

    public Vector2 anchoredPosition { get { return RectTransform.anchoredPosition; } }

    public RectTransform RectTransform { get; set; }

    public int DataIndex
    {
        get
        {
            return dataIndex;
        }
    }

    public EndlessListItemData Data
    {
        get
        {
            return data;
        }

        set
        {
            data = value;
        }
    }

    public virtual void Init()
    {
        RectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Interpolates 99% of the way each call; from y = 100 toward 0 it lands at 1.
    /// </summary>
    public void Back(float targetY)
    {
        float y = RectTransform.anchoredPosition.y;

        y = Mathf.Lerp(y, targetY, 0.99f);

        RectTransform.anchoredPosition = new Vector2(anchoredPosition.x, y);
    }

    /// <summary>
    /// <para>for little data count</para>
    /// <para>check is item Out from border</para>
    /// </summary>
    /// <param name="outLimitDis"></param>
    /// <param name="viewportWidth"></param>
    /// <param name="allDatasCount"></param>
    /// <returns></returns>
    public virtual OutStatus IsOut_ItemLessThenOnePage(float outLimitDis, float viewportWidth, int allDatasCount, float itemHeight)
    {
        // titleItemPos is the resting offset of the last row, for example 200 for 3 entries of
        // height 100; beyond the limit above 0 or below -200 counts as out.
        float y = RectTransform.anchoredPosition.y;
        float titleItemPos = itemHeight * (allDatasCount - 1);

        if (y - outLimitDis > 0)
        {
            return OutStatus.UpOut;
        }
        if (y + outLimitDis < -titleItemPos)
        {
            return OutStatus.DownOut;
        }

        return OutStatus.None;
    }

    /// <summary>
    /// check is item Out from border
    /// </summary>
    /// <param name="outLimitDis"></param>
    /// <param name="viewportHeight"></param>
    /// <param name="onePageCount"></param>
    /// <param name="allDatasCount"></param>
    /// <returns></returns>
    public virtual OutStatus IsOut(float outLimitDis, float viewportHeight, int onePageCount, int allDatasCount)
    {
        float y = RectTransform.anchoredPosition.y;

        // A row past the top or bottom counts as out only when the entry it would take on wrapping
        // does not exist, that is, at the ends of the data.
        if (y - outLimitDis > RectTransform.rect.height)
        {
            if (IsIndexOut(dataIndex + (onePageCount + 1), allDatasCount))
            {
                return OutStatus.UpOut;
            }
        }
        else if (y + outLimitDis < -viewportHeight)
        {
            if (IsIndexOut(dataIndex - (onePageCount + 1), allDatasCount))
            {
                return EndlessListItem.OutStatus.DownOut;
            }
        }

        return OutStatus.None;
    }

    //update logic item
    //PBLI(Position Base List Item)
    public virtual void PBLIUpdate(float moveDis, float viewportHeight, int onePageCount, List<EndlessListItemData> allDatas)
    {
        // Rows more than one row height above the top jump down by viewportHeight plus their
        // height, which is (onePageCount + 1) rows when heights match; with onePageCount 6, index
        // 2 becomes 9. Only this forward wrap raises OnLastItemDataSet, and rows past the bottom
        // wrap the other way. The scroll delta is added after any jump.
        if (moveDis == 0)
        {
            return;
        }

        float outDis = 0.0f;

        float y = RectTransform.anchoredPosition.y;

        if (y > RectTransform.rect.height)
        {
            if (!IsIndexOut(dataIndex + (onePageCount + 1), allDatas.Count))
            {
                outDis = -viewportHeight - RectTransform.rect.height;
                y += outDis;

                //update data
                UpdateData(allDatas, dataIndex + (onePageCount + 1));
                if (OnLastItemDataSet != null)
                    OnLastItemDataSet(DataIndex);
            }
        }
        else if (y < -viewportHeight)
        {
            if (!IsIndexOut(dataIndex - (onePageCount + 1), allDatas.Count))
            {
                outDis = viewportHeight + RectTransform.rect.height;
                y += outDis;

                //update data
                UpdateData(allDatas, dataIndex - (onePageCount + 1));
            }
        }

        RectTransform.anchoredPosition = new Vector2(anchoredPosition.x, y + moveDis);
    }

    public virtual void SetData(EndlessListItemData data, int dataIndex)
    {
        this.dataIndex = dataIndex;
        Data = data;
    }

    /// <summary>
    /// Brings the index back into range by adding or subtracting one full count; PBLIUpdate checks
    /// the index first, so from there no adjustment is needed.
    /// </summary>
    public void UpdateData(List<EndlessListItemData> allDatas, int newDataIndex)
    {
        dataIndex = newDataIndex;

        if (DataIndex < 0)
        {
            dataIndex += allDatas.Count;
        }
        else if (DataIndex >= allDatas.Count)
        {
            dataIndex -= allDatas.Count;
        }

        SetData(allDatas[DataIndex], DataIndex);
    }

    public void OnClickItem()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

    /// <summary>
    /// True for any index below 0 or at or past the entry count.
    /// </summary>
    protected bool IsIndexOut(int dataIndex, int allDatasCount)
    {
        if (dataIndex < 0)
        {
            return true;
        }
        else if (dataIndex >= allDatasCount)
        {
            return true;
        }

        return false;
    }
}
