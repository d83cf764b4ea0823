/*
 * Lays out a scrollable grid of equal-width buttons in fixed columns, sizing cells so a page of
 * the scroll view normally shows whole rows plus a half. ApplyLayout sizes and places each grid
 * child and stretches the content to fit every row, BringElementIntoFocus scrolls an element's row
 * toward mid-page, and SetObjectAtElementIndex centers another object on a cell; all recompute
 * cell height from the current viewport height.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayout : MonoBehaviour
{
	[SerializeField]
	private ScrollRect mScrollView = null;

	[SerializeField]
	private GridLayoutGroup mGrid = null;

	[SerializeField]
	private RectTransform mContents = null;

	[SerializeField]
	private float mButtonWidth = 200.0f;

	[SerializeField]
	private int mColumnCount = 4;

	public void ApplyLayout()
	{
		Canvas.ForceUpdateCanvases();
		float cellHeight = CalculateButtonCellHeight();

		mGrid.cellSize = new Vector3(mButtonWidth, cellHeight, 1.0f);

		var offsetMin = mContents.offsetMin;
		offsetMin.y = -GetRowCount() * cellHeight;
		mContents.offsetMin = offsetMin;

		for (var i = 0; i < mGrid.transform.childCount; i++)
		{
			var child = mGrid.transform.GetChild(i) as RectTransform;

			var x = i % mColumnCount;
			var y = i / mColumnCount;

			// Columns step by mButtonWidth and rows by cellHeight, the height of the cells.
			child.anchoredPosition = new Vector2(x * mButtonWidth, -y * cellHeight);
			child.sizeDelta = new Vector2(mButtonWidth, cellHeight);
		}
	}

	public void BringElementIntoFocus(int elementIndex)
	{
		float cellHeight = CalculateButtonCellHeight();

		float rowsPerPage = GetRowsPerPageByElementHeight(cellHeight);
		float normalizedIncrement = Mathf.Max(0.0f, 1.0f / (GetRowCount() - rowsPerPage));
		// Integer division gives the element's row and half a page is subtracted, e.g. element 22
		// with 4 columns and 4.5 rows per page gives row 5 minus 2, so 3.
		float rowIndex = Mathf.Max(0, (elementIndex / mColumnCount) - Mathf.Floor(rowsPerPage * 0.5f));
		float normalizedPosition = Mathf.Min(1.0f, rowIndex * normalizedIncrement);

		mScrollView.verticalNormalizedPosition = 1.0f - normalizedPosition;
	}

	public void SetObjectAtElementIndex(RectTransform transform, int elementIndex)
	{
		int column = elementIndex % mColumnCount;
		int row = elementIndex / mColumnCount;

		transform.anchoredPosition = new Vector2
		{
			x = (column + 0.5f) * mButtonWidth,
			y = -(row + 0.5f) * CalculateButtonCellHeight()
		};
	}

	private float CalculateButtonCellHeight()
	{
		float rowsPerPageByWidth = GetRowsPerPageByElementHeight(mButtonWidth);
		float fraction = rowsPerPageByWidth - Mathf.Floor(rowsPerPageByWidth);
		// Rows per page are snapped to a value ending in .5: a 1000-high viewport with 200-wide
		// buttons gives 5.0, which becomes 4.5 and a cell height of 222.2; 5.9 becomes 5.5.
		float correctBy = fraction >= 0.5f ? fraction - 0.5f : fraction + 0.5f;

		float rowsPerPage = rowsPerPageByWidth - correctBy;
		// Below one row per page, which happens when the viewport is under 1.5 button widths tall,
		// cells fall back to square.
		bool scrollable = rowsPerPage >= 1;

		return scrollable
				? (mScrollView.transform as RectTransform).rect.size.y / rowsPerPage
				: mButtonWidth;
	}

	private float GetRowsPerPageByElementHeight(float height)
	{
		return (mScrollView.transform as RectTransform).rect.size.y / height;
	}

	private int GetRowCount()
	{
		// Ceiling division: 9 children in 4 columns need 3 rows.
		return (mGrid.transform.childCount + mColumnCount - 1) / mColumnCount;
	}
}
