/*
 * Builds and maintains the level selection grid. The first time the game state becomes
 * LevelSelection, it creates one button per level, subscribes to profile changes and places the
 * ring on the current level. On every state change it shows itself only in that state. Clicking an
 * unlocked level makes it current and pops the state, while profile events recolour the new best
 * level's button and move the ring.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
    /// <summary>
    /// One cell per level, indexed by level; null until the first activation creates the buttons.
    /// </summary>
    private RectTransform[] mButtonCells;
    /// <summary>
    /// Ensures the buttons and profile subscriptions are created only once.
    /// </summary>
    private bool mIsInitialized;

    // Analytics
    private const string LOCATION = "levelSelectionScreen";

    [SerializeField]
    private GameObject mButtonCellPrefab;
    [SerializeField]
    private GridLayoutGroup mGrid;
    [SerializeField]
    private RectTransform mRing;
    [SerializeField]
    private Canvas mCanvas;
    [SerializeField]
    private GridLayout mGridLayout;

    private readonly Color LOCKED_LEVEL_SHAPE_COLOR = new Color(0.243f, 0.247f, 0.301f);

    public void OnCloseButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        GameStateManager.PopState();
        UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "closeButton" });
    }

    private void Awake()
    {
        GameStateManager.OnStateChanged += OnGameStateChanged;
    }

    private void OnEnable()
    {
        // Brings the current level into view each time the screen is enabled.
        mGridLayout.BringElementIntoFocus(ProfileState.CurrentLevel);
    }

    private void OnDestroy()
    {
        GameStateManager.OnStateChanged -= OnGameStateChanged;
        // These two are added only on first activation; removing a handler that was never added
        // leaves the event unchanged.
        ProfileState.OnCurrentLevelChanged -= OnCurrentLevelChanged;
        ProfileState.OnBestLevelChanged -= OnBestLevelChanged;
    }

    private void CreateLevelButtons()
    {
        int levelCount = LevelData.Instance.LevelCount;
        mButtonCells = new RectTransform[levelCount];
        for (int levelIndex = 0; levelIndex < levelCount; ++levelIndex)
        {
            GameObject buttonObject = Instantiate(mButtonCellPrefab, mGrid.transform);
            var buttonCell = buttonObject.transform as RectTransform;
            mButtonCells[levelIndex] = buttonCell;

            Transform buttonPivot = buttonCell.Find(@"Holder/LevelButton");
            var levelButtonImage = buttonPivot.transform.GetComponent<Image>();
            // Each button gets its own copy of the material, so recolouring one level does not
            // recolour every button that shares the prefab's material.
            levelButtonImage.material = new Material(levelButtonImage.material);

            Normerix.LevelInfo levelInfo = LevelData.Instance.GetLevelInfo(levelIndex);
            float scale = levelInfo.radius;
            // The level's radius scales the cell's first child, so larger levels get larger
            // shapes.
            buttonCell.GetChild(0).localScale = new Vector3(scale, scale, 1);

            Button button = buttonCell.GetComponentInChildren<Button>(true);
            // A for-loop variable is a single shared variable, so the lambda captures this
            // per-iteration copy. Capturing levelIndex instead would make every button report
            // levelCount.
            int levelIndexCapture = levelIndex;
            button.onClick.AddListener(() => OnLevelButtonClicked(levelIndexCapture));

            UpdateLevelButton(levelIndex);
        }
    }

    private void OnLevelButtonClicked(int levelIndex)
    {
        // Locked levels ignore clicks silently, with no sound and no analytics.
        if (IsLevelLocked(levelIndex))
        {
            return;
        }

        ProfileState.CurrentLevel = levelIndex;
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        GameStateManager.PopState();
        // Analytics names are 1-based: level index 4 reports "levelButton_5".
        UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = $"levelButton_{levelIndex + 1}" });
    }

    private void UpdateLevelButton(int levelIndex)
    {
        // Guards against an index past the last level, such as a best level beyond the final one.
        if (levelIndex >= mButtonCells.Length)
        {
            return;
        }
        RectTransform buttonCell = mButtonCells[levelIndex];
        Text text = buttonCell.GetComponentInChildren<Text>(true);
        text.text = (levelIndex + 1).ToString();

        Normerix.LevelInfo levelInfo = LevelData.Instance.GetLevelInfo(levelIndex);

        Transform buttonPivot = buttonCell.Find(@"Holder/LevelButton");
        var levelButtonImage = buttonPivot.transform.GetComponent<Image>();
        if (IsLevelLocked(levelIndex))
        {
            levelButtonImage.material.SetColor("_GradientColor1", LOCKED_LEVEL_SHAPE_COLOR);
            levelButtonImage.material.SetColor("_GradientColor2", LOCKED_LEVEL_SHAPE_COLOR);
            levelButtonImage.material.SetColor("_ShadowColor", LOCKED_LEVEL_SHAPE_COLOR);
        }
        else
        {
            levelButtonImage.material.SetColor("_GradientColor1", levelInfo.GetShapeColor(0));
            levelButtonImage.material.SetColor("_GradientColor2", levelInfo.GetShapeColor(1));
            levelButtonImage.material.SetColor("_ShadowColor", levelInfo.GetShadowColor());
        }
    }

    private bool IsLevelLocked(int levelIndex)
    {
        // BestLevel is the highest unlocked index. With BestLevel 3, indices 0 to 3 are playable
        // and 4 onward are locked.
        return levelIndex > ProfileState.BestLevel;
    }

    private void UpdateRingPosition()
    {
        mGridLayout.SetObjectAtElementIndex(mRing, ProfileState.CurrentLevel);
    }

    private void OnCurrentLevelChanged()
    {
        UpdateRingPosition();
    }

    private void OnBestLevelChanged()
    {
        // Refreshes only the button at the new best level. This handler is subscribed only after
        // the buttons exist, so mButtonCells is already set here.
        UpdateLevelButton(ProfileState.BestLevel);
    }

    private void OnGameStateChanged(GameState state)
    {
        bool didActivate = state == GameState.LevelSelection;
        if (didActivate && !mIsInitialized)
        {
            mIsInitialized = true;
            ProfileState.OnCurrentLevelChanged += OnCurrentLevelChanged;
            ProfileState.OnBestLevelChanged += OnBestLevelChanged;

            CreateLevelButtons();
            UpdateRingPosition();
            mGridLayout.ApplyLayout();
        }

        // Runs on every state change and deactivates the selector in any other state.
        gameObject.SetActive(state == GameState.LevelSelection);
    }
}
