/*
 * Shows a tooltip image only while the game is pre-run, level-successful or level-failed and an Rv
 * is available. It keeps the latest game state from the state event and recomputes visibility
 * whenever the state, Rv availability or remaining Rv count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RvNotification : MonoBehaviour
{
    [SerializeField] private Image mNotificationToolTip;

    private GameState mCurrentGameState;

    private void Awake()
    {
        GameStateManager.OnStateChanged += OnGameStateChanged;
    }

    private void OnDestroy()
    {
        GameStateManager.OnStateChanged -= OnGameStateChanged;
        RvService.OnRvAvailabilityChanged -= UpdateView;
        RvService.OnRemainingRvCountChanged -= UpdateView;
    }

    private void Start()
    {
        // Until the first state event arrives, mCurrentGameState holds the enum's default value.
        RvService.OnRvAvailabilityChanged += UpdateView;
        RvService.OnRemainingRvCountChanged += UpdateView;
        UpdateView();
    }

    private void OnGameStateChanged(GameState state)
    {
        mCurrentGameState = state;
        UpdateView();
    }

    private void UpdateView()
    {
        bool isShown = (mCurrentGameState == GameState.PreGameRun ||
                        mCurrentGameState == GameState.LevelSuccessful ||
                        mCurrentGameState == GameState.LevelFailed);
        // Visibility needs both a result or pre-run state and Rv availability.
        mNotificationToolTip.enabled = isShown && RvService.Instance.IsRvAvailable();
    }
}
