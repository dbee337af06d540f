/*
 * Scrolls a row of reused list items horizontally with drag-driven inertia. Init reads the item
 * width from the prefab and sets the viewport width to onePageCount item widths. CreateItem lays
 * items out left to right and passes IsLoop on to each of them. OnDrag turns pointer movement into
 * nowInertia. Each Update slows that inertia, turns it into a distance for the frame and has every
 * item move and recycle itself through PBLIUpdate. When IsLoop is false, CheckOut stops movement
 * past either end and starts a rebound once the drag is released.
 */
using MasterData;
using ApiData;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 無限スクロールを横で実装
/// Embed infinite scrolling horizontally
/// </summary>
public class HorEndlessList : EndlessList
{
    /// <summary>
    /// Width of one item, taken from the prefab. CreateItem and ResetAllItemPosAndData space items
    /// by it, so Init must run before either of them.
    /// </summary>
    private float itemWidth = 0.0f;
    private float viewportWidth = 0.0f;

    /// <summary>
    /// When false, the list stops at both ends of the data. CreateItem copies this value to every
    /// item it creates.
    /// </summary>
    public bool IsLoop;

    /// <summary>
    /// 事前のセット
    /// Pre-set
    /// </summary>
    public override void Init(EndlessListItem.OnClickDel onClick)
    {
        base.Init(onClick);

        itemWidth = itemPrefab.GetComponent<RectTransform>().rect.width;
        // For example, 5 items per page that are 200 wide give a viewport of 1000.
        viewportWidth = onePageCount * itemWidth;
    }

    /// <summary>
    /// Stops any inertia and places item i at x = i * itemWidth, holding datas[i], so the list
    /// starts again from the first entry. It reads datas[i] for every item, so datas needs at least
    /// as many entries as items.
    /// </summary>
    public override void ResetAllItemPosAndData()
    {
        nowInertia = 0;

        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetData(datas[i], i);

            items[i].RectTransform.anchoredPosition = new Vector2(i * itemWidth, 0);
        }
    }

    protected override void Update()
    {
        // データが空なら処理スキップ
        // If data is empty, skip processing
        if (datas.Count == 0) { return; }

        // １ページににデータが全て入るときもスキップ
        // Skip when all data is entered on one page
        if (datas.Count < onePageCount) { return; }

        float moveDis = 0;

        // 慣性移動
        // Inertial movement
        if (Mathf.Abs(nowInertia) > 0.0001f)
        {
            // Resistance is taken off the speed once per frame, while the distance scales with
            // Time.deltaTime. Speed 500 with Resistance 20 gives 480, which at 0.016 s is a move
            // of about 7.7.
            float current = Mathf.Abs(nowInertia);
            current -= Resistance;
            nowInertia = current * GetSign(nowInertia);

            moveDis = nowInertia * Time.deltaTime;
        }
        else
        {
            nowInertia = 0;
        }

        // スクロールの範囲を制御（ループしないので）
        // Control the scrolling range (because it does not loop)
        if (!IsLoop)
        {
            // MaxOutDis is how far the list may overshoot while moving. Only movement further into
            // the overshoot is cancelled, so a list that is past its start can still be moved
            // back.
            EndlessListItem.OutStatus outS = CheckOut(MaxOutDis);
            if (outS != EndlessListItem.OutStatus.None)
            {
                if (outS == EndlessListItem.OutStatus.UpOut && moveDis > 0)// 補正
                {
                    moveDis = 0;
                    nowInertia = 0;
                }
                else if (outS == EndlessListItem.OutStatus.DownOut && moveDis < 0)// 補正
                {
                    moveDis = 0;
                    nowInertia = 0;
                }
            }

            if (!isInDrag)
            {
                // This runs only after the finger is lifted, so a drag can pull the list past an
                // end and the list springs back afterwards.
                EndlessListItem.OutStatus reboundState = CheckOut(11f); // 戻す動作用はよりシビアに判定
                if (reboundState != EndlessListItem.OutStatus.None)
                {
                    ReboundUpdate(reboundState);
                }
            }
        }

        // スクロール反映
        // Scroll reflection
        if (moveDis != 0)
        {
            // left is passed to each item as its page count, so a recycled item jumps left + 1
            // data entries. When there are no more items than onePageCount, left is cut to
            // Items.Count - 1, so the jump equals the number of items; for example, 4 items give a
            // jump of 4.
            int left = onePageCount;
            if (Items.Count <= left) left = Items.Count - 1;

            for (int i = 0; i < items.Count; i++)
            {
                items[i].PBLIUpdate(moveDis, viewportWidth, left, datas);
            }
        }
    }

    /// <summary>
    /// ドラック毎に
    /// Every drag
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        // Dividing and then multiplying by Screen.height leaves the horizontal pointer movement in
        // pixels since lastPos. After scaling by ScrollSensitivity and clamping to ±MaxInertia, it
        // becomes the speed that Update uses.
        nowInertia = (eventData.position.x - lastPos.x) / Screen.height;
        nowInertia *= Screen.height;

        nowInertia *= ScrollSensitivity;

        if (nowInertia > MaxInertia)
        {
            nowInertia = MaxInertia;
        }

        if (nowInertia < -MaxInertia)
        {
            nowInertia = -MaxInertia;
        }

        // lastPos is refreshed on every event so the next delta covers only the newest movement.
        lastPos = eventData.position;
    }

    /// <summary>
    /// リストがアウトとなる位置か
    /// Is the list an out position?
    /// </summary>
    protected override EndlessListItem.OutStatus CheckOut(float outLimitDis)
    {
        EndlessListItem.OutStatus ret = EndlessListItem.OutStatus.None;
        // When there is no more data than one page, items are tested against the whole row instead
        // of against their data indexes.
        if (datas.Count < onePageCount + 1)// 全てのデータが１ページで化学るとき
        {
            for (int i = 0; i < items.Count; i++)
            {
                ret = items[i].IsOut_ItemLessThenOnePage(outLimitDis, viewportWidth, datas.Count, itemWidth);
                if (ret != EndlessListItem.OutStatus.None) break;
            }
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {
                ret = items[i].IsOut(outLimitDis, viewportWidth, onePageCount, datas.Count);
                if (ret != EndlessListItem.OutStatus.None) break;
            }
        }

        // The first item that reports an overshoot decides the result. None means every item is
        // inside.
        return ret;
    }

    protected override EndlessListItem CreateItem(EndlessListItemData data)
    {
        EndlessListItem newItem = base.CreateItem(data);

        RectTransform rt = newItem.GetComponent<RectTransform>();
        Vector2 pos = rt.anchoredPosition;
        // For example, when items holds three entries the item sits at 2 * itemWidth, and y is
        // reset to 0.
        pos.x = (items.Count - 1) * itemWidth;
        pos.y = 0;
        rt.anchoredPosition = pos;

        ((HorEndlessListItem)newItem).IsLoop = IsLoop;
        return newItem;
    }
}
