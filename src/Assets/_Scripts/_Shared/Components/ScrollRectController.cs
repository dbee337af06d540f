/*
 * Snaps a horizontally scrolled grid to cell-aligned positions after the player lets go. The drag
 * handlers set isInPlayerDrag, and on release a short delay runs down in Update.
 * SetTargetScrollPos then picks the nearest aligned position inside the limits, and later frames
 * lerp the grid's anchored x toward targetScrollPos. Limit, called through OnScrollChange, keeps
 * dragging within two cells of slack per side, and SetCenterIndex sets the target directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectController : MonoBehaviour, IEndDragHandler, IBeginDragHandler
{
    [SerializeField] RectTransform gridLayoutGroup;
    [SerializeField] RectTransform viewport;
    public float autoAlignMoveLerp = 0.3f;
    public float autoAlignDelay = 0.3f;

    public bool isInPlayerDrag;
    float targetScrollPos;
    float viewportWidth = 500.0f;
    float itemWidth;
    float nowDelay;
    int lineCount;

    private void Start()
    {
        itemWidth = gridLayoutGroup.GetComponent<GridLayoutGroup>().cellSize.x;
        lineCount = gridLayoutGroup.GetComponent<GridLayoutGroup>().constraintCount;
        viewportWidth = viewport.rect.width;
    }

    void Update()
    {

        if (!isInPlayerDrag)
        {
            if (nowDelay > 0)
            {
                nowDelay -= Time.deltaTime;
                // The target is computed once, on the frame the countdown crosses zero, and that
                // frame skips the move.
                if (nowDelay <= 0)
                {
                    SetTargetScrollPos();
                }
                return;
            }
            float pos = Mathf.Lerp(gridLayoutGroup.anchoredPosition.x, targetScrollPos, autoAlignMoveLerp);
            gridLayoutGroup.anchoredPosition = new Vector2(pos, gridLayoutGroup.anchoredPosition.y);
        }
    }


    //中央位置のタイルの位置を指定する
    public void SetCenterIndex(int index)
    {
        // The index is clamped to the child range; with no children it ends at -1.
        if (index < 0)
        {
            index = 0;
        }

        if (index >= gridLayoutGroup.transform.childCount)
        {
            index = gridLayoutGroup.transform.childCount - 1;
        }

        /*
        1列の場合は左詰
        2列の場合はindexは二倍される
        */
        if (lineCount > 1)
        {
            index = (int)(index / 2.0f);
        }
        // Example with itemWidth 200: index 3 gives 300 - 600 = -300, and with two rows child 5
        // halves to 2 and gives -100. No limit clamp is applied here.
        targetScrollPos = itemWidth+itemWidth * 0.5f - index * itemWidth;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isInPlayerDrag = false;
        if (IsNeedAlignImmediate())
        {
            nowDelay = 0.1f;
        }
        else
        {
            nowDelay = autoAlignDelay;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isInPlayerDrag = true;
    }

    void SetTargetScrollPos()
    {
        // Example: a viewport of 500, items of 200 and a grid 1000 wide give viewHalf 150,
        // minLimit 650 and maxLimit 150, so x below -650 targets -650 and x above 150 targets 150.
        float viewHalf = viewportWidth * 0.5f - itemWidth * 0.5f;
        float minLimit = gridLayoutGroup.rect.width - viewportWidth + viewHalf;
        float maxLimit = viewHalf;

        Vector2 anchorPos = gridLayoutGroup.anchoredPosition;
        if (anchorPos.x < -minLimit)
        {
            targetScrollPos = -minLimit;
            return;
        }
        if (anchorPos.x > maxLimit)
        {
            targetScrollPos = maxLimit;
            return;
        }
        anchorPos.x -= itemWidth * 0.5f;
        // x = -333 shifts to -433, divides to -2.165 and rounds to -2, so the target is -400 + 100
        // = -300; exact halves round to the even index.
        int index = (int)System.Math.Round(anchorPos.x / itemWidth, 0);
        targetScrollPos = index * itemWidth;
        targetScrollPos += itemWidth * 0.5f;

        if (targetScrollPos < -minLimit)
        {
            targetScrollPos = -minLimit;
        }
        else if (targetScrollPos > maxLimit)
        {
            targetScrollPos = maxLimit;
        }
    }

    void Limit()
    {
        //左右1マスずつ余裕を持たせる
        float minLimit = gridLayoutGroup.rect.width - viewportWidth + itemWidth * 2;
        float maxLimit = itemWidth * 2;

        Vector2 anchorPos = gridLayoutGroup.anchoredPosition;
        if (anchorPos.x < -minLimit)
        {
            anchorPos.x = -minLimit;
        }
        else if (anchorPos.x > maxLimit)
        {
            anchorPos.x = maxLimit;
        }
        gridLayoutGroup.anchoredPosition = anchorPos;

    }

    public void OnScrollChange()
    {
        Limit();
    }

    bool IsNeedAlignImmediate()
    {
        Vector2 anchorPos = gridLayoutGroup.anchoredPosition;

        //苦しいけど予めMinLimit,MaxLimitよりはみ出していたらnowDelayを使わず即自動アラインさせます
        float minLimit = gridLayoutGroup.rect.width - viewportWidth + itemWidth * 1.5f;
        float maxLimit = itemWidth * 1.5f;
        if (anchorPos.x <= -minLimit || anchorPos.x >= maxLimit)
        {
            return true;
        }

        return false;
    }
}
