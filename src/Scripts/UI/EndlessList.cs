/*
 * Scrolls a long data list vertically with a small pool of recycled item views: at most
 * onePageCount + 1 views are created, and each one moves to the far end and takes other data as it
 * leaves the viewport. Drag events set a velocity (nowInertia) that Update reduces by Resistance
 * every frame and applies to all views through PBLIUpdate. Each frame CheckOut tests for
 * overscroll: motion that would push further out than MaxOutDis is stopped, and once the drag ends
 * the views are pushed back by Rebound until they are within 11 units. Data must be added through
 * AddData or AddDataWithoutResetUI after Init, which measures the item height.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class EndlessList : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler
{
    public delegate void OnItemCreateDel(EndlessListItem newItem);

    [SerializeField]
    protected GameObject itemPrefab;

    /// <summary>
    /// Number of rows in the viewport; the pool holds one extra view so that a row can be rebound
    /// while another leaves.
    /// </summary>
    public int onePageCount = 6;
    /// <summary>
    /// Taken off the velocity once per frame, not scaled by frame time.
    /// </summary>
    public float Resistance = 10f;
    public float ScrollSensitivity = 80f;
    public float MaxInertia = 1400f;
    /// <summary>
    /// Overscroll distance allowed while the list is still moving.
    /// </summary>
    public float MaxOutDis = 80f;
    /// <summary>
    /// Distance moved back toward the edge on each frame of rebound.
    /// </summary>
    public float Rebound = 5f;

    /// <summary>
    /// datas holds every entry; items holds only the pooled views, in creation order.
    /// </summary>
    protected List<EndlessListItemData> datas = new List<EndlessListItemData>();
    protected List<EndlessListItem> items = new List<EndlessListItem>();

    protected float itemHeight = 0;
    private float viewportHeight = 0;

    /// <summary>
    /// Units per second; positive values move the views upward.
    /// </summary>
    protected float nowInertia = 0;//real speed

    private EndlessListItem.OnClickDel onClick = null;

    private EndlessListItem.OnLongTapDel onLongTap = null;

    public EndlessListItem.OnItemDataSwitchDel OnLastItemDataSet = null;

    public OnItemCreateDel OnItemCreate = null;

    [SerializeField]
    private RectTransform content;

    protected Vector2 lastPos;

    private float downTime = 0f;

    protected bool isInDrag = false;

    public List<EndlessListItemData> Datas
    {
        get
        {
            return datas;
        }
    }

    public List<EndlessListItem> Items
    {
        get
        {
            return items;
        }
    }

    public RectTransform Content
    {
        get
        {
            return content;
        }
    }

    /// <summary>
    /// All rows are assumed to be as tall as the prefab; for example 6 rows of 100 give a viewport
    /// of 600. When the prefab is an object in a scene, it is hidden and moved to this object's
    /// parent, and clones are parented next to it.
    /// </summary>
    public virtual void Init(EndlessListItem.OnClickDel onClick)
    {
        this.onClick = onClick;

        //if item size not same, wrong
        itemHeight = itemPrefab.GetComponent<RectTransform>().rect.height;
        viewportHeight = onePageCount * itemHeight;

        if (itemPrefab.gameObject.scene.name != null)
        {
            itemPrefab.gameObject.SetActive(false);
            itemPrefab.transform.SetParent(transform.parent, false);
        }
    }

    public void AddLongTapEvent(EndlessListItem.OnLongTapDel onLongTap)
    {
        this.onLongTap = onLongTap;
    }

    /// <summary>
    /// Creates a new view while the pool is not yet full; after that the new entry only enters the
    /// data list and every view is snapped back to the top.
    /// </summary>
    public void AddData(EndlessListItemData data)
    {
        datas.Add(data);

        if (datas.Count <= (onePageCount + 1))
        {
            CreateItem(data);
        }
        else
        {
            ResetAllItemPosAndData();
        }

        //set to zero for add property
        nowInertia = 0;
    }

    /// <summary>
    /// Same as AddData without the snap back, so the caller must call ResetAllItemPosAndData after
    /// a batch.
    /// </summary>
    public void AddDataWithoutResetUI(EndlessListItemData data)
    {
        datas.Add(data);

        if (datas.Count <= (onePageCount + 1))
        {
            CreateItem(data);
        }

        //set to zero for add property
        nowInertia = 0;
    }

    /// <summary>
    /// Out-of-range indexes and an empty pool are ignored.
    /// </summary>
    public void RemoveData(int dataIndex)
    {
        if (dataIndex >= datas.Count || dataIndex < 0 || items.Count == 0)
        {
            return;
        }

        datas.RemoveAt(dataIndex);

        // When fewer entries remain than views, the first views are rebound in order and the extra
        // views are destroyed; i-- keeps the loop on the element that shifted into slot i.
        if (datas.Count < items.Count)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (i < datas.Count)
                {
                    items[i].SetData(datas[i], i);
                }
                else
                {
                    Destroy(items[i].gameObject);
                    items[i] = null;
                    items.RemoveAt(i);
                    i--;
                }
            }
        }
        else
        {
            ResetAllItemPosAndData();
        }
    }

    /// <summary>
    /// Binds the view to index datas.Count - 1, so the entry must already be appended; OnItemCreate
    /// runs before the view is activated and bound.
    /// </summary>
    protected virtual EndlessListItem CreateItem(EndlessListItemData data)
    {
        EndlessListItem item = null;

        item = Instantiate<GameObject>(itemPrefab).GetComponent<EndlessListItem>();
        item.Init();

        if (null != OnItemCreate)
        {
            OnItemCreate(item);
        }

        item.gameObject.SetActive(true);
        item.SetData(data, datas.Count - 1);
        item.transform.SetParent(itemPrefab.transform.parent);
        item.transform.localPosition = itemPrefab.transform.localPosition;
        item.transform.localScale = Vector3.one;

        item.OnClick += onClick;
        item.OnLongTap += onLongTap;

        RectTransform rect = item.GetComponent<RectTransform>();
        Vector2 pos = rect.anchoredPosition;
        // Stacks views downward, for example the third view at -2 * itemHeight.
        pos.y = (-items.Count) * itemHeight;
        rect.anchoredPosition = pos;

        items.Add(item);

        return item;
    }

    /// <summary>
    /// set all item data to its data, this function is for all item data change
    /// </summary>
    public void RefreshAllItem()
    {
        foreach (EndlessListItem i in items)
        {
            i.SetData(i.Data, i.DataIndex);
        }
    }

    /// <summary>
    /// With velocity 1400 and Resistance 10, the next frame moves at 1390 for 1390 * deltaTime
    /// units.
    /// </summary>
    protected virtual void Update()
    {
        //limit update while no data in update
        if (datas.Count == 0)
        {
            return;
        }

        float posMove = 0;

        if (Mathf.Abs(nowInertia) > 0.0001f)
        {
            float absInertia = Mathf.Abs(nowInertia);
            absInertia -= Resistance;

            nowInertia = absInertia * GetSign(nowInertia);

            //for real move dis
            posMove = nowInertia * Time.deltaTime;
        }
        else
        {
            nowInertia = 0;
        }

        //allow exceed the limit in this frame
        EndlessListItem.OutStatus outStatus = CheckOut(MaxOutDis);

        if (EndlessListItem.OutStatus.None != outStatus)
        {
            if (EndlessListItem.OutStatus.UpOut == outStatus && posMove > 0)
            {
                posMove = 0;
                nowInertia = 0;
            }
            else if (EndlessListItem.OutStatus.DownOut == outStatus && posMove < 0)
            {
                posMove = 0;
                nowInertia = 0;
            }
        }

        // After the drag ends a tighter 11-unit limit applies, and the views are pushed back every
        // frame until they are inside it.
        if (!isInDrag)
        {
            //dont allow exceed the limit
            EndlessListItem.OutStatus outStatus2 = CheckOut(11);

            if (EndlessListItem.OutStatus.None != outStatus2)
            {
                ReboundUpdate(outStatus2);
            }
        }

        // All views move by the same amount, and each one wraps on its own as it leaves the
        // viewport.
        if (posMove != 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].PBLIUpdate(posMove, viewportHeight, onePageCount, datas);
            }
        }
    }

    /// <summary>
    /// Moves every view Rebound units against the side that is out and clears the velocity.
    /// </summary>
    protected virtual void ReboundUpdate(EndlessListItem.OutStatus os)
    {
        nowInertia = 0;

        if (os == EndlessListItem.OutStatus.UpOut)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].PBLIUpdate(-Rebound, viewportHeight, onePageCount, datas);
            }
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].PBLIUpdate(Rebound, viewportHeight, onePageCount, datas);
            }
        }
    }

    /// <summary>
    /// Uses the simple bounds check when all entries fit in one pool, otherwise the recycling
    /// check, and returns the first view that reports it is out.
    /// </summary>
    protected virtual EndlessListItem.OutStatus CheckOut(float outLimitDis)
    {
        EndlessListItem.OutStatus outStatus = EndlessListItem.OutStatus.None;

        if (datas.Count < (onePageCount + 1))
        {
            for (int i = 0; i < items.Count; i++)
            {
                outStatus = items[i].IsOut_ItemLessThenOnePage(outLimitDis, viewportHeight, datas.Count, itemHeight);
                if (EndlessListItem.OutStatus.None != outStatus)
                {
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {
                outStatus = items[i].IsOut(outLimitDis, viewportHeight, onePageCount, datas.Count);
                if (EndlessListItem.OutStatus.None != outStatus)
                {
                    break;
                }
            }
        }

        return outStatus;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        lastPos = eventData.position;
        isInDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (nowInertia > MaxInertia)
        {
            nowInertia = MaxInertia;
        }

        if (nowInertia < -MaxInertia)
        {
            nowInertia = -MaxInertia;
        }

        isInDrag = false;
    }

    /// <summary>
    /// Dividing and then multiplying by Screen.height cancel out, so the velocity is the pixel
    /// change since the last event times ScrollSensitivity; 10 pixels gives 800, clamped to
    /// MaxInertia.
    /// </summary>
    public virtual void OnDrag(PointerEventData eventData)
    {
        nowInertia = (eventData.position.y - lastPos.y) / Screen.height;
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

        lastPos = eventData.position;
    }

    /// <summary>
    /// Touching the list stops any scroll that is still moving.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        nowInertia = 0;
    }

    protected float GetSign(float f)
    {
        if (f > 0)
            return 1;
        else if (f < 0)
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// Binds view i to datas[i] and stacks it at -i * itemHeight, so datas must hold at least as
    /// many entries as there are views.
    /// </summary>
    public virtual void ResetAllItemPosAndData()
    {
        nowInertia = 0;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetData(datas[i], i);
            items[i].RectTransform.anchoredPosition = new Vector2(items[i].RectTransform.anchoredPosition.x, (-i * itemHeight));
        }
    }

    /// <summary>
    /// Destroys all pooled views and drops all data.
    /// </summary>
    public void ClearAllItem()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                Destroy(items[i].gameObject);
                items[i] = null;
            }
        }
        datas.Clear();
        items.Clear();
    }

    /// <summary>
    /// Returns a copy ordered by world y, highest first, so the top row comes first.
    /// </summary>
    public List<EndlessListItem> GetItemsSortByY()
    {
        List<EndlessListItem> endlessListItems = new List<EndlessListItem>(Items);
        endlessListItems.Sort(new EndlessListItemSort());
        return endlessListItems;
    }

    private class EndlessListItemSort : IComparer<EndlessListItem>
    {
        public int Compare(EndlessListItem x, EndlessListItem y)
        {
            // The difference is truncated to int, so views less than one unit apart compare as
            // equal.
            return (int)(y.transform.position.y - x.transform.position.y);
        }
    }
}
