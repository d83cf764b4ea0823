/*
 * Shows which page a PagingScroll is on. Each child of this transform is treated as an Image
 * indicator; the child whose index equals CurrentPage gets the on sprite and every other child
 * gets the off sprite. The indicators are drawn once in Awake and again on each OnPageChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageIndicatorView : MonoBehaviour
{
    [SerializeField]
    private PagingScroll mPagingScroll;
    [SerializeField]
    private Sprite mIndicatorOn;
    [SerializeField]
    private Sprite mIndicatorOff;

    void Awake()
    {
        UpdateIndicator();
        mPagingScroll.OnPageChanged += OnPageChanged;
    }

    private void OnDestroy()
    {
        mPagingScroll.OnPageChanged -= OnPageChanged;
    }

    void OnPageChanged()
    {
        UpdateIndicator();
    }

    void UpdateIndicator()
    {
        int pageNumber = mPagingScroll.CurrentPage;
        // Assumes every child has an Image component. If CurrentPage is outside 0..childCount-1,
        // all children show the off sprite.
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).GetComponent<Image>().sprite = (i == pageNumber) ? mIndicatorOn : mIndicatorOff;
        }
    }
}
