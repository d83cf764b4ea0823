using UnityEngine;
using UnityEngine.UI;

public class LevelSelectorPopup : MonoBehaviour
{
	[SerializeField]
	private GameObject mButtonCellPrefab;

	[SerializeField]
	private ScrollRect mScrollView;

	[SerializeField]
	private RectTransform mContents;

	[SerializeField]
	private GridLayoutGroup mGrid;

	[SerializeField]
	private RectTransform mRing;

	[SerializeField]
	private Canvas mCanvas;

	private readonly Color LOCKED_LEVEL_SHAPE_COLOR = new Color(0.243f, 0.247f, 0.301f);

	private const float BUTTON_WIDTH = 187;
	private float mButtonCellHeight;

	private RectTransform[] mButtonCells;

	private const int COLUMN_COUNT = 4;

	private const string LOCATION = "levelSelectionScreen";

	public void OnCloseButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		PopupManager.Instance.ClosePopup();

		UiEventDispatcher.NotifyButtonClick(new ClickInfo
		{
			location = LOCATION,
			buttonName = "closeButton"
		});
	}

	private void Awake()
	{
		// Layout is forced first so the scroll view rect has its real size before the cell height
		// is derived from it.
		Canvas.ForceUpdateCanvases();

		mButtonCellHeight = CalculateButtonCellHeight();
		mGrid.cellSize = new Vector3(
			mGrid.cellSize.x,
			mButtonCellHeight,
			1);

		CreateLevelButtons();
		UpdateRingPosition();

		// Unsubscribed in OnDestroy so the static events do not keep calling a destroyed popup.
		ProfileState.OnCurrentLevelChanged += OnCurrentLevelChanged;
		ProfileState.OnBestLevelChanged += OnBestLevelChanged;
	}

	private void OnEnable()
	{
		BringCurrentLevelIntoFocus();
	}

	private void OnDestroy()
	{
		ProfileState.OnCurrentLevelChanged -= OnCurrentLevelChanged;
		ProfileState.OnBestLevelChanged -= OnBestLevelChanged;
		// The material copies made for the buttons go with the popup.
		foreach (RectTransform buttonCell in mButtonCells)
		{
			Destroy(buttonCell.Find("Holder/LevelButton").GetComponent<Image>().material);
		}
	}

	private int GetRowCount()
	{
		// Ceiling division: 10 levels with 4 columns gives (10 + 3) / 4 = 3 rows, so a partial
		// last row still counts.
		return (LevelData.Instance.LevelCount + COLUMN_COUNT - 1) / COLUMN_COUNT;
	}

	private void CreateLevelButtons()
	{
		Vector2 offsetMin = mContents.offsetMin;
		// The content rect is stretched downward to cover every row; the grid cell height must
		// already be set, so this runs after CalculateButtonCellHeight.
		offsetMin.y = -GetRowCount() * mButtonCellHeight;
		mContents.offsetMin = offsetMin;

		int levelCount = LevelData.Instance.LevelCount;
		mButtonCells = new RectTransform[levelCount];
		for (int i = 0; i < levelCount; i++)
		{
			var buttonCell = Instantiate(mButtonCellPrefab, mGrid.transform);
			RectTransform rectTransform = buttonCell.GetComponent<RectTransform>();
			mButtonCells[i] = rectTransform;

			int column = i % COLUMN_COUNT;
			int row = i / COLUMN_COUNT;

			rectTransform.anchoredPosition = new Vector2(column * BUTTON_WIDTH, -row * mButtonCellHeight);

			Image imageComponent = rectTransform.Find("Holder/LevelButton").transform.GetComponent<Image>();
			// Each button gets its own material copy so that recolouring one level does not
			// recolour every button sharing the prefab material.
			imageComponent.material = new Material(imageComponent.material);

			rectTransform.sizeDelta = new Vector2(BUTTON_WIDTH, mButtonCellHeight);

			Normerix.Shape shape = LevelData.Instance.GetShapeForLevel(i);
			float shapeRadius = shape.radius;
			rectTransform.GetChild(0).localScale = new Vector3(shapeRadius, shapeRadius, 1);

			Button button = rectTransform.GetComponentInChildren<Button>();
			// Copied per iteration so each listener keeps its own index instead of sharing the
			// loop variable.
			int levelIndexCapture = i;
			button.onClick.AddListener(() => OnLevelButtonClicked(levelIndexCapture));

			UpdateLevelButton(i);
		}
	}

	private void OnLevelButtonClicked(int levelIndex)
	{
		if (IsLevelLocked(levelIndex))
			return;

		ProfileState.CurrentLevel = levelIndex;
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		PopupManager.Instance.ClosePopup();

		UiEventDispatcher.NotifyButtonClick(new ClickInfo
		{
			location = LOCATION,
			buttonName = string.Format("levelButton_{0}", levelIndex + 1)
		});
	}

	private void UpdateLevelButton(int levelIndex)
	{
		// A best level past the last index has no button, e.g. after finishing the final level.
		if (levelIndex >= mButtonCells.Length)
			return;

		RectTransform rectTransform = mButtonCells[levelIndex];

		Text levelText = rectTransform.GetComponentInChildren<Text>();
		levelText.text = (levelIndex + 1).ToString();

		Normerix.Shape shape = LevelData.Instance.GetShapeForLevel(levelIndex);

		Image imageComponent = rectTransform.Find("Holder/LevelButton").transform.GetComponent<Image>();
		if (IsLevelLocked(levelIndex))
		{
			imageComponent.material.SetColor("_GradientColor1", LOCKED_LEVEL_SHAPE_COLOR);
			imageComponent.material.SetColor("_GradientColor2", LOCKED_LEVEL_SHAPE_COLOR);
			imageComponent.material.SetColor("_ShadowColor", LOCKED_LEVEL_SHAPE_COLOR);
		}
		else
		{
			imageComponent.material.SetColor("_GradientColor1", shape.GetShapeColor(0));
			imageComponent.material.SetColor("_GradientColor2", shape.GetShapeColor(1));
			imageComponent.material.SetColor("_ShadowColor", shape.GetShadowColor());
		}
	}

	private bool IsLevelLocked(int levelIndex)
	{
		// Levels up to and including the best level are playable.
		return levelIndex > ProfileState.BestLevel;
	}

	private void UpdateRingPosition()
	{
		int column = ProfileState.CurrentLevel % COLUMN_COUNT;
		int row = ProfileState.CurrentLevel / COLUMN_COUNT;

		// The ring is centred in the cell by the half offsets, using the adjusted cell height for
		// rows.
		mRing.anchoredPosition = new Vector2((column + 0.5f) * BUTTON_WIDTH, -(row + 0.5f) * mButtonCellHeight);
	}

	private float CalculateButtonCellHeight()
	{
		// Calculate how many rows we can fit on the screen at most when the width of the
		// button is BUTTON_WIDTH. We also want the rows to always be exactly aligned with
		// the size of the buttons so they don't move when scrolling.
		float fractionalRowCount = GetRowsPerPageByElementHeight(BUTTON_WIDTH);

		// Calculate by how much we need to vertically adjust the height of the scroll view rect
		// in order to make sure that an integer amount of rows fits on the screen at once.
		// We only want a single full row to be visible when scrolling fully up or down.
		float fractionalRowCountFraction = fractionalRowCount - Mathf.Floor(fractionalRowCount);
		// Shifts the visible row count to end on a half row, e.g. 5.3 rows becomes 4.5 and 5.8
		// becomes 5.5, so a partial row always shows at the edge.
		float fractionalAdjustment = fractionalRowCountFraction >= 0.5f
			? fractionalRowCountFraction - 0.5f : fractionalRowCountFraction + 0.5f;
		float adjustedFractionalRowCount = fractionalRowCount - fractionalAdjustment;

		// If there's enough space for at least a single row
		if (adjustedFractionalRowCount >= 1.0f)
		{
			// Calculate the size of a single row, which is equal to the height of the viewport,
			// divided by the amount of rows visible in that viewport. This will keep the rows
			// aligned with the viewport as long as the row count is an integer.
			return mScrollView.GetComponent<RectTransform>().rect.size.y / adjustedFractionalRowCount;
		}
		else
		{
			// With less than one row of space, cells stay square at the button width.
			return BUTTON_WIDTH;
		}
	}

	private void BringCurrentLevelIntoFocus()
	{
		float fractionalRowCount = GetRowsPerPageByElementHeight(mButtonCellHeight);
		// Fraction of normalized scroll that moves one row; e.g. 20 rows with 4.5 visible gives 1
		// / 15.5. It is clamped at zero so content shorter than the viewport does not scroll.
		float scrollPerRow = Mathf.Max(0.0f, 1.0f / (GetRowCount() - fractionalRowCount));
		// Puts the current level's row roughly mid-page; integer division gives the row, minus
		// half the visible rows rounded down.
		float targetRow = Mathf.Max(0.0f, ProfileState.CurrentLevel / COLUMN_COUNT - Mathf.Floor(fractionalRowCount * 0.5f));
		float targetScroll = Mathf.Min(1.0f, targetRow * scrollPerRow);
		// Unity's vertical normalized position is 1 at the top, so the scroll is inverted.
		mScrollView.verticalNormalizedPosition = 1.0f - targetScroll;
	}

	private float GetRowsPerPageByElementHeight(float height)
	{
		// We want to know how many rows fit within a single viewport based on the height of the rows.
		// We can use viewport height / row height.
		return mScrollView.GetComponent<RectTransform>().rect.size.y / height;
	}

	private void OnCurrentLevelChanged()
	{
		UpdateRingPosition();
	}

	private void OnBestLevelChanged()
	{
		// Only the newly reached best level needs recolouring, since earlier ones were already
		// unlocked.
		UpdateLevelButton(ProfileState.BestLevel);
	}
}
