/*
 * Turns Escape key presses into back navigation. After Init subscribes to popup and game-state
 * events, Update tries an optional external handler that may consume the press, then closes an
 * open popup, and otherwise runs the action picked for the current game state. That action comes
 * from a table indexed by the state's integer value, so none runs before the first state change.
 */
using UnityEngine;

public class BackButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Returning true consumes the press before any built-in handling.
    /// </summary>
    public static BackButtonDelegate ExternalBackButtonHandler { get; set; }

    private Handler mBackButtonHandler;
    private bool mIsInitialized;

    /// <summary>
    /// Set when any popup opens and cleared only when all have closed, so closing one of several
    /// popups leaves it true.
    /// </summary>
    private bool mArePopupsOpen;

    // Handlers are expected to be in the order of the game states
    private Handler[] HANDLERS;

    private GameRunController mGameController;

    private delegate void Handler();

    private void Awake()
    {
        // Entry i serves the game state whose integer value is i, so state values must stay within
        // these six entries.
        HANDLERS = new Handler[]
        {
            ExitConfirmation,
            CancelGame,
            GoToTitleScreen,
            GoToTitleScreen,
            PopState,
            PopState
        };
    }

    public void Init(Scene scene)
    {
        mGameController = scene.GetObject<GameRunController>();

        PopupManager.Instance.OnPopupOpened += OnPopupOpened;
        PopupManager.Instance.OnAllPopupsClosed += OnAllPopupsClosed;

        GameStateManager.OnStateChanged += OnGameStateChanged;

        mIsInitialized = true;
    }

    void OnDestroy()
    {
        PopupManager.Instance.OnPopupOpened -= OnPopupOpened;
        PopupManager.Instance.OnAllPopupsClosed -= OnAllPopupsClosed;
        GameStateManager.OnStateChanged -= OnGameStateChanged;
    }

    private void Update()
    {
        if (!mIsInitialized)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Give back button external listener the moment to handle
            if ((ExternalBackButtonHandler != null) &&
                ExternalBackButtonHandler())
            {
                return;
            }

            if (mArePopupsOpen)
            {
                PopupManager.Instance.ClosePopupDueToBackButton();
            }
            else if (mBackButtonHandler != null)
            {
                mBackButtonHandler();
            }
        }
    }

    private void OnPopupOpened(Popup popup)
    {
        mArePopupsOpen = true;
    }

    private void OnAllPopupsClosed()
    {
        mArePopupsOpen = false;
    }
    
    private void ExitConfirmation()
    {
        PopupManager.Instance.OpenPopup(Popup.ExitConfirmation);
    }

    private void CancelGame()
    {
        mGameController.StopLevel();
        // Stops the level before the interstitial and the switch to the title screen.
        GoToTitleScreen();
    }

    private void GoToTitleScreen()
    {
        InterstitialService.Instance.ShowInterstitial("backToMainMenu", () => 
        {
            TitleScreen.StartTitleScreen();
        });
    }

    private void PopState()
    {
        GameStateManager.PopState();
    }

    private void OnGameStateChanged(GameState state)
    {
        mBackButtonHandler = HANDLERS[(int)state];
    }
}
