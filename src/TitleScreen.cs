/*
 * Runs the title screen. Init stores scene objects, subscribes to color, best-level and game-state
 * events, raises sort orders, positions the world and shows the best level. Entering the Title
 * state shows the title UI, sets colors and music, and rebuilds a demo level with a tutorial
 * player, two obstacles and jump tuning. While the screen is active, Update raises
 * OnPlayButtonClicked on a click. The first activation also starts a coroutine that rebuilds the
 * level again after a frame and then shows pending mission notifications.
 */
using System.Collections;
using System.Collections.Generic;
using Normerix;
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
    private Scene mScene;
    private LevelShape mLevelShape;
    private LevelColors mLevelColors;
    private bool mIsTitleScreenActive;
    /// <summary>
    /// Starts true and is cleared after the first Title activation, so the delayed rebuild and the
    /// notifications run once for each instance.
    /// </summary>
    private bool mIsFirstActivation = true;

    [SerializeField]
    private Image mBestLevelPanel;

    [SerializeField]
    private Text mBestLevelText;

    [SerializeField]
    private Image mTitleImage;

    [SerializeField]
    private GameObject mPlayButtonObject;

    [SerializeField]
    private Image mLevelMapButtonImage;

    [SerializeField]
    private RectTransform mMiddleArea;

    [SerializeField]
    private Transform mWorld;

    [SerializeField]
    private Factory mFactory;

    /// <summary>
    /// This queue is drained only by the coroutine that runs on the first activation.
    /// </summary>
    private NotificationQueue mNotificationQueue =
        new NotificationQueue(
            new MissionNotificationController(ShowMissionPopupMode.ShowProgressUnconditionally));


    /// <summary>
    /// Jump tuning for the demo player; InitializeTitleLevel reads the gravities and jump velocity
    /// from its Get methods.
    /// </summary>
    private readonly Jump JUMP_PARAMETERS = new Jump
    {
        timeToApex = 0.5f, 
        timeToGround = 0.34f, 
        maxHeight = 0.3f, 
        terminationVelocity = 0.1f, 
        jumpSpeedIncreaseFactor = 1f
    };

    public event System.Action OnPlayButtonClicked;
    public event System.Action OnTitleScreenActivated;
    public event System.Action OnLevelSelectButtonClicked;
    
    public void OnLevelSelectButtonClick()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        UiEventDispatcher.NotifyButtonClick(new ClickInfo{ location = "titleScreen", buttonName = "levelSelectButton" });
        if (OnLevelSelectButtonClicked != null)
        {
            OnLevelSelectButtonClicked();
        }
    }

    /// <summary>
    /// OnGameStateChanged and InitializeTitleLevel use the scene objects stored here, and OnDestroy
    /// removes the three subscriptions added here.
    /// </summary>
    public void Init(Scene scene)
    {
        mScene = scene;
        mLevelColors = scene.GetObject<LevelColors>();
        mLevelShape = scene.GetObject<LevelShape>();
        mLevelColors.OnColorsChanged += OnLevelColorsChanged;
        ProfileState.OnBestLevelChanged += OnBestLevelChanged;
        GameStateManager.OnStateChanged += OnGameStateChanged;
        FixZOrder();
        SetWorldPosition();
        UpdateView();
    }

    private void OnDestroy()
    {
        mLevelColors.OnColorsChanged -= OnLevelColorsChanged;
        ProfileState.OnBestLevelChanged -= OnBestLevelChanged;
        GameStateManager.OnStateChanged -= OnGameStateChanged;
    }
    
    public static void StartTitleScreen()
    {
        // This reaches the class through OnGameStateChanged once Init has subscribed it.
        GameStateManager.ResetToState(GameState.Title);
    }

    private IEnumerator WaitFrameAndInitializeTitleLevel()
    {
        // Waits for one frame end before rebuilding the level, then for another before showing
        // notifications; the completion callback is empty.
        yield return new WaitForEndOfFrame();
        InitializeTitleLevel();
        yield return new WaitForEndOfFrame();
        mNotificationQueue.ShowPendingNotifications(() => {});
    }

    private void Update()
    {
        if (!mIsTitleScreenActive)
        {
            return;
        }

        // The event is raised on every frame in which IsClick is true while the title screen is
        // active.
        if (InputManager.Instance.IsClick() && OnPlayButtonClicked != null)
        {
            OnPlayButtonClicked();
        }
    }

    private void InitializeTitleLevel()
    {
        // All entities are destroyed and progress is reset first, so each call rebuilds the demo
        // level from scratch instead of adding to it.
        mScene.GetEntityManager().DestroyAllEntities();
        mScene.GetObject<LevelProgress>().Reset();

        mLevelShape.SetRadius(0.5f);

        Entity player = mFactory.CreateTutorialPlayer(3.53429174f, new Vector2(0.1f, 0.1f));

        TutorialInputComponent tutorialInputComponent = mScene.GetComponent<TutorialInputComponent>();
        ComponentManager<TutorialInputComponent>.Index tutorialInputComponentIndex = tutorialInputComponent.CreateComponent(player);
        // Angles are converted from degrees to radians: 300 becomes 300/180·π, about 5.236, and 43
        // becomes about 0.750.
        tutorialInputComponent.mJumpRanges[tutorialInputComponentIndex.Id] = new List<TutorialInputComponent.JumpRange>
        {
            new TutorialInputComponent.JumpRange {initiationAngle = 300.0f/180.0f * Mathf.PI, terminationAngle = 310.0f/180.0f * Mathf.PI }, 
            new TutorialInputComponent.JumpRange {initiationAngle = 20.0f/180.0f * Mathf.PI, terminationAngle = 43.0f/180.0f * Mathf.PI }
        };
        mFactory.CreateTutorialObstacle(-0.78539819f, new Vector2(0.1f, 0.1f));//at -45 degrees
        mFactory.CreateTutorialObstacle(0.78539819f, new Vector2(0.25f, 0.25f));//at 45 degrees

        PhysicsComponent physicsComponent = mScene.GetComponent<PhysicsComponent>();
        ComponentManager<PhysicsComponent>.Index index = physicsComponent.GetComponentIndex(player);
        // The gravities and jump velocity go into the player's physics and jump slots, found
        // through the indices of the entity the factory just created.
        physicsComponent.mRaiseGravities[index.Id] = JUMP_PARAMETERS.GetRaiseGravity();
        physicsComponent.mFallGravities[index.Id] = JUMP_PARAMETERS.GetFallGravity();

        JumpComponent jumpComponent = mScene.GetComponent<JumpComponent>();
        ComponentManager<JumpComponent>.Index jumpIndex = jumpComponent.GetComponentIndex(player);
        jumpComponent.mJumpVelocity[jumpIndex.Id] = JUMP_PARAMETERS.GetJumpVelocity();
        jumpComponent.mJumpTerminationVelocity[jumpIndex.Id] = JUMP_PARAMETERS.terminationVelocity;
    }

    private void SetLevelColors()
    {
        // Colors always come from the info for level 0, whatever level the player has reached.
        Normerix.LevelInfo levelInfo = LevelData.Instance.GetLevelInfo(0);
        mLevelColors.SetColors(levelInfo.GetShapeColor(0), levelInfo.GetShapeColor(1), levelInfo.GetShadowColor());
    }

    private void OnGameStateChanged(GameState state)
    {
        bool isActive = state == GameState.Title;
        mIsTitleScreenActive = isActive;
        // When leaving Title these elements are hidden here. On entry they are set active again
        // below, after the level is rebuilt. mWorld is only activated, never hidden, in this
        // method.
        mBestLevelPanel.gameObject.SetActive(isActive);
        mTitleImage.enabled = isActive;
        mPlayButtonObject.SetActive(isActive);
        mLevelMapButtonImage.gameObject.SetActive(isActive);

        if (isActive)
        {
            SetLevelColors();
            AudioPlayer.Instance.PlayMusic(AudioClips.Instance.DeathMusic, PlayMode.Looped);
            SetWorldPosition();
            InitializeTitleLevel();
            
            mWorld.gameObject.SetActive(true);
            mBestLevelPanel.gameObject.SetActive(true);
            mTitleImage.enabled = true;
            mPlayButtonObject.SetActive(true);
            mLevelMapButtonImage.gameObject.SetActive(true);

            // On the first activation the level is built twice: once immediately and once more by
            // the coroutine after a frame end.
            if (mIsFirstActivation)
            {
                StartCoroutine(WaitFrameAndInitializeTitleLevel());
            }

            mIsFirstActivation = false;

            if (OnTitleScreenActivated != null)
            {
                OnTitleScreenActivated();
            }
        }
    }
    
    private void OnLevelColorsChanged()
    {
        mBestLevelPanel.color = mLevelColors.Color2;
        mLevelMapButtonImage.color = mLevelColors.Color1;
    }

    private void OnBestLevelChanged()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        // The best level is shown one-based: a stored 0 displays as 1.
        mBestLevelText.text = (ProfileState.BestLevel + 1).ToString();
    }

    private void SetWorldPosition()
    {
        // The anchor midpoint maps [0,1] of the screen height onto [-size, +size]. For example,
        // anchors 0.4 and 0.6 give 0.5, and with size 5, 2·5·0.5 − 5 = 0, the screen centre.
        float middleAreaPivotYPosition = (mMiddleArea.anchorMin.y + mMiddleArea.anchorMax.y) * 0.5f;
        float worldYPosition = 2 * Camera.main.orthographicSize * middleAreaPivotYPosition - Camera.main.orthographicSize;
        // worldUnit is the world height of one screen pixel. Subtracting the remainder snaps the
        // position to whole pixels: size 5 and height 1000 give 0.01, so about 1.2345 becomes
        // 1.23. Negative values move toward zero, because C#'s % keeps the sign of the dividend.
        float worldUnit = 2.0f * Camera.main.orthographicSize / Screen.height;
        worldYPosition -= worldYPosition % worldUnit;
        mWorld.localPosition = new Vector3(0, worldYPosition, mWorld.localPosition.z);
    }

    private void FixZOrder()
    {
        // Passing true includes inactive children, so elements that are hidden now also get
        // sorting order 10.
        Canvas[] canvases = gameObject.GetComponentsInChildren<Canvas>(true);
        foreach (Canvas canvas in canvases)
        {
            canvas.sortingOrder = 10;
        }

        SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            spriteRenderer.sortingOrder = 10;
        }
    }
}
