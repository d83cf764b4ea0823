/*
 * Drives the screen shown after a level ends. Init subscribes to colour, current-level and
 * game-state events. LevelSuccessful or LevelFailed records the outcome, shows the panel, plays a
 * random win or death animation and runs the matching notification queue; any other state hides
 * the panel. UpdateView fills the level text, narrative, colours, next or retry icon, difficult
 * tag and statistics button. A player object is created on each enable and destroyed on disable,
 * and the button handlers report clicks and raise static events.
 */
using RunAround.Utils;
using UnityEngine;
using UnityEngine.UI;

public class PostGameRunScreen : MonoBehaviour
{
    public static event System.Action<LevelMode> OnStartLevelButtonClicked;
    public static event System.Action OnLevelSelectButtonClicked;

    public void Init(Scene scene)
    {
        // Init must run before the first enable, because Start's UpdateView reads mLevelColors.
        // OnDestroy undoes the three subscriptions.
        mLevelColors = scene.GetObject<LevelColors>();

        mLevelColors.OnColorsChanged += OnLevelColorsChanged;
        ProfileState.OnCurrentLevelChanged += OnCurrentLevelChanged;
        GameStateManager.OnStateChanged += OnGameStateChanged;
    }

    private void OnDestroy()
    {
        mLevelColors.OnColorsChanged -= OnLevelColorsChanged;
        ProfileState.OnCurrentLevelChanged -= OnCurrentLevelChanged;
        GameStateManager.OnStateChanged -= OnGameStateChanged;
    }

    private void Awake()
    {
        // The screen starts inactive; OnEnable and Start run only once it is reactivated.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // A fresh player is created on each enable, paired with DestroyPlayer in OnDisable.
        SetBubblesPosition();
        CreatePlayer();
    }

    private void Start()
    {
        UpdateView();
    }

    private void OnDisable()
    {
        mBubbles.SetActive(false);
        mRays.SetActive(false);
        DestroyPlayer();
        StopAllCoroutines();
    }

    public void OnStartLevelClicked()
    {
        NotifyButtonClick("startLevelButton");

        if (OnStartLevelButtonClicked != null)
        {
            // After a win the start button requests LevelMode.New; after a loss it requests
            // LevelMode.Practice.
            OnStartLevelButtonClicked(mPostGameRunStatus == PostGameRunStatus.Success
                                          ? LevelMode.New
                                          : LevelMode.Practice);
        }
    }

    public void OnLevelSelectButtonClick()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        NotifyButtonClick("levelSelectButton");

        if (OnLevelSelectButtonClicked != null)
        {
            OnLevelSelectButtonClicked();
        }
    }

    public void OnStatisticsButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        NotifyStatisticsButtonClick();
        StatisticsPopup.ShowStatisticsForLevel(ProfileState.CurrentLevel);
    }

    private void Update()
    {
        // The phase cycles with period 1.0. The tag is opaque while the phase is under 0.6 and
        // transparent otherwise, so at 0.75 it is hidden.
        mBlinkPhase = RunAround.Utils.Math.Wrap(mBlinkPhase + Time.deltaTime, 1.0f);
        bool isDifficultTagOn = mBlinkPhase < BLINK_ON_DURATION;
        Color difficultTagColor = mDifficultTag.color;
        difficultTagColor.a = isDifficultTagOn ? 1.0f : 0.0f;
        mDifficultTag.color = difficultTagColor;
    }

    private void OnGameStateChanged (GameState state)
    {
        if (state == GameState.LevelSuccessful)
        {
            HandleLevelSuccessful();
        }
        else if (state == GameState.LevelFailed)
        {
            HandleLevelFailed();
        }
        else
        {
            // Any other state, such as a new run starting, hides the result panel.
            mPostGameRunObject.SetActive(false);
        }
    }

    private void HandleLevelSuccessful()
    {
        mPostGameRunStatus = PostGameRunStatus.Success;
        mPostGameRunObject.SetActive(true);
        mBubbles.SetActive(true);
        mRays.SetActive(true);
        // The animation uses the player created in OnEnable.
        StartWinAnimation();
        UpdateView();
        // The callback is empty, so nothing runs after the queue finishes. The failure path below
        // does the same.
        mSuccessNotificationQueue.ShowPendingNotifications(() => {});
    }

    private void HandleLevelFailed()
    {
        mPostGameRunStatus = PostGameRunStatus.Fail;
        mPostGameRunObject.SetActive(true);
        StartDeathAnimation();
        UpdateView();
        mFailureNotificationQueue.ShowPendingNotifications(() => {});
    }

    private void OnCurrentLevelChanged ()
    {
        UpdateView();
    }

    private void OnLevelColorsChanged()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        // CurrentLevel is zero-based; index 0 is shown as "Level 1".
        int currentLevel = ProfileState.CurrentLevel + 1;
        string levelNarrative = LevelData.Instance.GetNarrativeForLevelIndex(ProfileState.CurrentLevel);
        mCurrentLevel.text = string.Format("Level {0}", currentLevel);
        mLevelNarrative.text = levelNarrative;

        mLevelMap.color = mLevelColors.Color1;
        mCurrentLevel.color = mLevelColors.Color2;
        mCircle.color = mLevelColors.Color2;

        // Exactly one of the next and retry icons is enabled, according to the outcome.
        mNext.enabled = mPostGameRunStatus == PostGameRunStatus.Success;
        mRetry.enabled = mPostGameRunStatus == PostGameRunStatus.Fail;

        bool isDifficult = (LevelData.Instance.GetDifficultyForLevel(ProfileState.CurrentLevel) == Difficulty.Difficult);
        mDifficultTag.gameObject.SetActive(isDifficult);
        // When the difficult tag shows, the button is reparented to the right holder, otherwise to
        // the centre holder. Passing false keeps its local offsets relative to the new holder.
        if (isDifficult)
        {
            mStatisticsButton.SetParent(mStatisticsButtonHolderRight, false);
        }
        else
        {
            mStatisticsButton.SetParent(mStatisticsButtonHolderCenter, false);
        }

        // The button is hidden when the level has no statistics.
        mStatisticsButton.gameObject.SetActive(GlobalPlayerStatistics.HasStatisticsForLevel(ProfileState.CurrentLevel));
    }

    private void SetBubblesPosition()
    {
        float canvasHeight = mCanvas.GetComponent<RectTransform>().rect.size.y;
        RectTransform rectTransform = mCircle.GetComponent<RectTransform>();
        // Circle centre as an offset from the canvas middle. Example: anchors 0.4 and 0.8 on a
        // 1000-high canvas give (0.4 + 0.8 - 1) × 0.5 × 1000 = 100.
        float circleCenterY = canvasHeight * (rectTransform.anchorMin.y + rectTransform.anchorMax.y - 1) * 0.5f;

        Vector3 localPosition = mBubbles.transform.localPosition;
        localPosition.y = circleCenterY;
        mBubbles.transform.localPosition = localPosition;
    }

    private void DestroyPlayer()
    {
        if (mPlayer != null)
        {
            Destroy(mPlayer);
            mPlayer = null;
        }
    }

    private void CreatePlayer()
    {
        mPlayer = mFactory.CreatePlayerGameObject(Vector3.zero, mStartLevelButton.transform, SkinState.CurrentSkin, 10);
        // The player is a child of the start-level button, scaled up to canvas units.
        mPlayer.transform.localScale = new Vector3(70.0f, 70.0f, 1.0f);
        SetPlayerPosition(mPlayer.transform);
    }

    private void SetPlayerPosition(Transform playerTransform)
    {
        Vector2 canvasSize = mCanvas.GetComponent<RectTransform>().rect.size;
        RectTransform circleRectTransform = mCircle.GetComponent<RectTransform>();
        Vector2 circleSize = circleRectTransform.anchorMax - circleRectTransform.anchorMin;
        // The radius is half the smaller canvas-space side of the circle. Example: a 0.5 × 0.3
        // anchor span on 1080 × 1920 gives min(540, 576) / 2 = 270, so the player sits at y = -270
        // and z = -1.
        float circleRadius = Mathf.Min(circleSize.x * canvasSize.x, circleSize.y * canvasSize.y) * 0.5f;
        playerTransform.localPosition = new Vector3(0.0f, -circleRadius, -1.0f);
    }

    private void StartWinAnimation()
    {
        // The integer Random.Range excludes its maximum, so win variants are 1 to 8 and death
        // variants 1 to 19.
        mPlayer.GetComponentInChildren<Animator>().SetInteger("LevelCompleted", Random.Range(1, 9));
    }

    private void StartDeathAnimation()
    {
        mPlayer.GetComponentInChildren<Animator>().SetInteger("Death", Random.Range(1, 20));
    }

    private void NotifyButtonClick(string buttonName)
    {
        // The location tag follows the last recorded outcome.
        string location = mPostGameRunStatus == PostGameRunStatus.Success ? "levelSuccessScreen" : "levelFailedScreen";
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
        {
            location = location,
            buttonName = buttonName
        });
    }

    private void NotifyStatisticsButtonClick()
    {
        string location = mPostGameRunStatus == PostGameRunStatus.Success ? "levelSuccessScreen" : "levelFailedScreen";
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
        {
            location = location,
            buttonName = "statisticsButton",
            missionType = "Regular",
            missionId = (ProfileState.CurrentLevel + 1).ToString()
        });
    }

    private enum PostGameRunStatus
    {
        Success,
        Fail,
    };

    [SerializeField]
    private GameObject mPostGameRunObject;
    [SerializeField]
    private Text mCurrentLevel;
    [SerializeField]
    private Text mLevelNarrative;
    [SerializeField]
    private Image mLevelMap;
    [SerializeField]
    private Image mCircle;
    [SerializeField]
    private Image mNext;
    [SerializeField]
    private Image mRetry;
    [SerializeField]
    private GameObject mBubbles;
    [SerializeField]
    private GameObject mRays;
    [SerializeField]
    private GameObject mStartLevelButton;
    [SerializeField]
    private Text mDifficultTag;
    [SerializeField]
    private Canvas mCanvas;
    [SerializeField]
    private Factory mFactory;
    [SerializeField]
    private RectTransform mStatisticsButtonHolderCenter;
    [SerializeField]
    private RectTransform mStatisticsButtonHolderRight;
    [SerializeField]
    private RectTransform mStatisticsButton;

    /// <summary>
    /// Field initializers build both queues once per instance. After a win, three controllers run
    /// in this order; after a loss, only the skip-level one runs.
    /// </summary>
    private NotificationQueue mSuccessNotificationQueue = new NotificationQueue(
            new NotificationController[]
            {
                new StarterPackNotificationController(),
                new MissionNotificationController(ShowMissionPopupMode.ShowProgressOnce),
                new RateUsNotificationController(),
            }
        );

    private NotificationQueue mFailureNotificationQueue = new NotificationQueue(
            new NotificationController[]
            {
                new SkipLevelNotificationController(),
            }
        );

    private PostGameRunStatus mPostGameRunStatus;
    private GameObject mPlayer;
    private float mBlinkPhase;
    private LevelColors mLevelColors;

    private const float BLINK_ON_DURATION = 0.6f;
    private const float BLINK_OFF_DURATION = 0.4f;
}
