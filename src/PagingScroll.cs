/*
 * Turns a horizontal ScrollRect into pages. At Start the content is made page count times the
 * viewport width, and each child is anchored to an equal slice of it. While dragging, CurrentPage
 * follows the scroll position. On release, OnEndDrag picks a target page, one further in the flick
 * direction if the flick was fast enough. Update then eases horizontalNormalizedPosition toward
 * that target every frame until the next drag begins. OnPageChanged fires only when the page index
 * actually changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class PagingScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event System.Action OnPageChanged;
    public int CurrentPage
    {
        get { return mCurrentPage; }
        // Equal values return early, so listeners are told once per real change and not on every
        // drag event that lands on the same page.
        private set
        {
            if (mCurrentPage == value)
            {
                return;
            }
            mCurrentPage = value;
            if(OnPageChanged != null)
            {
                OnPageChanged();
            }
        }
    }

    public void OnBeginDrag (PointerEventData eventData)
    {
        // Clearing the flag stops Update from pulling the content toward the old target while the
        // user drags.
        mIsSnapInProgress = false;
        // The timestamp is refreshed here and on every OnDrag, so OnEndDrag measures the time
        // since the last movement, not since the drag began.
        mLastTouchEventTimeStamp = Time.realtimeSinceStartup;
    }

    public void OnDrag (PointerEventData eventData)
    {
        CurrentPage = GetPageIndexFromNormalizedPosition(GetNormalizedScrollPosition());
        mLastTouchEventTimeStamp = Time.realtimeSinceStartup;
    }

    public void OnEndDrag (PointerEventData eventData)
    {
        mIsSnapInProgress = true;
        int pageIndex = GetPageIndexFromNormalizedPosition(GetNormalizedScrollPosition());

        float eventTimeDelta = Time.realtimeSinceStartup - mLastTouchEventTimeStamp;
        // Speed in inches per second: the pointer delta is divided by Screen.dpi, then by the
        // elapsed seconds. Example: delta.x of -60 px at 200 dpi is -0.3 in; over 0.5 s that gives
        // -0.6, which is past -0.3, so the target moves one page forward.
        float flingAmount = (eventData.delta.x / Screen.dpi) / eventTimeDelta;
        // A leftward flick advances, clamped to the last page. A rightward flick goes back,
        // clamped to page 0. Slower releases keep the nearest page.
        if (flingAmount < -FLING_THRESHOLD)
        {
            pageIndex = Mathf.Min(pageIndex + 1, GetPageCount() - 1);
        }
        else if (flingAmount > FLING_THRESHOLD)
        {
            pageIndex = Mathf.Max(pageIndex - 1, 0);
        }

        // Target as a normalized position: with 4 pages, page 2 maps to 2/3. A single page stays
        // at 0.
        mSnapTargetPosition = GetPageCount() > 1 ? (float) pageIndex / (GetPageCount() - 1) : 0.0f;
        CurrentPage = pageIndex;
    }

    private int GetPageIndexFromNormalizedPosition(float normalizedPosition)
    {
        // The scroll position times the page count is the offset in viewport widths; doubling,
        // truncating, adding 1 and halving rounds it to the nearest page. Example: offset 1.4
        // gives 2.8, then 2, then 3 / 2 = 1.
        int pageIndex = ((int)(GetNormalizedScrollPosition() * GetPageCount() * 2) + 1) / 2;
        // Overscroll past the last page can round to the page count itself, so the index is
        // clamped.
        return Mathf.Min(pageIndex, GetPageCount() - 1);
    }

    private void Awake()
    {
        mScrollRect = GetComponent<ScrollRect>();
        mContents = mScrollRect.content;
    }

    private void Start()
    {
        // Page anchors are fractions of the content width that ResizeContentsNode sets.
        ResizeContentsNode();
        ResizeAndRepositionPages();
    }

    private void ResizeContentsNode()
    {
        Vector2 newAnchorMin = mContents.anchorMin;
        Vector2 newAnchorMax = mContents.anchorMax;

        // With both horizontal anchors at 0 the content is pinned to the left edge, and
        // sizeDelta.x becomes its absolute width.
        newAnchorMin.x = 0.0f;
        newAnchorMax.x = 0.0f;

        mContents.anchorMin = newAnchorMin;
        mContents.anchorMax = newAnchorMax;

        Vector2 newSizeDelta = mContents.sizeDelta;
        // Example: 3 children in a 400-wide viewport make content 1200 wide.
        newSizeDelta.x = GetPageCount() * GetScrollViewWidth();
        mContents.sizeDelta = newSizeDelta;
    }

    private void ResizeAndRepositionPages()
    {
        // Each child takes 1/n of the content; with 4 pages, child 1 spans anchors 0.25 to 0.5.
        // Every child is cast to RectTransform.
        float pageWidth = 1.0f / GetPageCount();
        for (int i = 0; i < GetPageCount(); ++i)
        {
            RectTransform child = mContents.GetChild(i) as RectTransform;
            Vector2 newAnchorMin = child.anchorMin;
            Vector2 newAnchorMax = child.anchorMax;

            newAnchorMin.x = i * pageWidth;
            newAnchorMax.x = (i + 1) * pageWidth;

            child.anchorMin = newAnchorMin;
            child.anchorMax = newAnchorMax;
        }
    }

    private float GetScrollViewWidth()
    {
        Vector3[] corners = new Vector3[4];
        mScrollRect.GetComponent<RectTransform>().GetLocalCorners(corners);
        // GetLocalCorners fills bottom-left, top-left, top-right, bottom-right, so corners 3 and 0
        // give the width.
        return corners[3].x - corners[0].x;
    }

    private float GetContentsWidth()
    {
        Vector3[] corners = new Vector3[4];
        mContents.GetLocalCorners(corners);
        return corners[3].x - corners[0].x;
    }

    private int GetPageCount()
    {
        return mContents.transform.childCount;
    }

    private float GetNormalizedScrollPosition()
    {
        // This is the content's leftward offset as a fraction of its total width. For n pages it
        // runs from 0 to (n-1)/n, unlike ScrollRect's 0 to 1 scale, which the snap target uses.
        return -mContents.localPosition.x / GetContentsWidth();
    }

    private void Update()
    {
        if (!mIsSnapInProgress)
        {
            return;
        }

        float scrollPosition = mScrollRect.horizontalNormalizedPosition;
        // Each frame keeps 2^(-10·dt) of the remaining distance, so the gap halves every 0.1 s
        // whatever the frame rate; at 60 fps the content closes about 11% per frame. This runs
        // until the next OnBeginDrag.
        scrollPosition = Mathf.Lerp(mSnapTargetPosition, scrollPosition, Mathf.Pow(2.0f, -10.0f * Time.deltaTime));

        mScrollRect.horizontalNormalizedPosition = scrollPosition;
    }

    private ScrollRect mScrollRect;
    private RectTransform mContents;
    private float mSnapTargetPosition;
    private bool mIsSnapInProgress;
    private float mLastTouchEventTimeStamp = 0.0f;
    private int mCurrentPage;

    /// <summary>
    /// Measured in inches per second, the unit of flingAmount.
    /// </summary>
    private const float FLING_THRESHOLD = 0.3f;
}
