/*
 * Moves one item of a horizontal list and reports whether it overshoots either end of the data.
 * PBLIUpdate wraps an item that has left the viewport round to the other side and gives it the
 * data entry that belongs there. The two IsOut methods let the list test for overshoot both when
 * it has less than one page of data and when it has more.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorEndlessListItem : EndlessListItem
{
    [HideInInspector]
    public bool IsLoop;

    public override void PBLIUpdate(float moveDis, float viewportWidth, int onePageCount, List<EndlessListItemData> allDatas)
    {
        // スクロールしてなければ処理スキップ
        // Skip processing if not scrolling
        if (moveDis == 0) { return; }

        float pos = RectTransform.anchoredPosition.x;

        // ビューポートの端を超えた時
        // When the end of the viewport is exceeded
        if (pos > viewportWidth)
        {
            // An item leaving on the right wraps left by the viewport width plus its own width.
            // With a viewport of 1000 and a width of 200, x 1010 becomes -190, and the item takes
            // the entry onePageCount + 1 before its current one.
            int target = dataIndex - (onePageCount + 1);
            
            // Without looping, an item that has no entry to take is not wrapped and keeps moving
            // with the list.
            if(!IsIndexOut(target, allDatas.Count) || IsLoop)
            {
                pos += -(viewportWidth + RectTransform.rect.width);

                // データを差し替え
                // Replace data
                UpdateData(allDatas, target);
            }
        }
        else if (pos < -RectTransform.rect.width)
        {
            // Once the item is fully off the left edge, in the same example x -210 becomes 990,
            // and the item shows the entry onePageCount + 1 ahead.
            int target = dataIndex + (onePageCount + 1);

            if (!IsIndexOut(target, allDatas.Count) || IsLoop)
            {
                pos += (viewportWidth + RectTransform.rect.width);

                // データを差し替え
                // Replace data
                UpdateData(allDatas, target);
            }
        }

        // The scroll distance is added after any wrap, so a wrapped item also moves in this frame.
        RectTransform.anchoredPosition = new Vector2(pos + moveDis, anchoredPosition.y);
    }


    public override OutStatus IsOut_ItemLessThenOnePage(float outLimitDis, float viewportWidth, int allDatasCount, float itemWidth)
    {
        float x = RectTransform.anchoredPosition.x;

        float maxX = itemWidth * allDatasCount; // 全てのデータの長さの合計

        // With less than a page of data, the bounds are the row itself. The item overshoots when
        // it goes past 0 by more than the margin on the left, or past viewportWidth minus its
        // width plus the margin on the right.
        if (x < -outLimitDis) return OutStatus.DownOut;
        if (x > viewportWidth - (RectTransform.rect.width - outLimitDis))
            return OutStatus.UpOut;

        return OutStatus.None;
    }

    public override OutStatus IsOut(float outLimitDis, float viewportWidth, int onePageCount, int allDatasCount)
    {
        float x = RectTransform.anchoredPosition.x;

        int preIndex = dataIndex - 1;
        // Only the item holding the first entry has no previous index, so only it can report
        // UpOut, once it is dragged right beyond the margin. In the same way, only the last
        // entry's item reports DownOut, when its right edge is more than the margin inside the
        // viewport.
        if (IsIndexOut(preIndex, allDatasCount) && x > outLimitDis)
            return OutStatus.UpOut;

        int postIndex = dataIndex + 1;
        if (IsIndexOut(postIndex, allDatasCount) && x < viewportWidth - (outLimitDis + RectTransform.rect.width))
            return OutStatus.DownOut;

        return OutStatus.None;
    }

}
