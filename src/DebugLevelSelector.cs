/*
 * Finds the run controller and follows PopupManager open and close events to know whether the app
 * menu popup is showing. It can also restart the current level.
 */
using UnityEngine;

public class DebugLevelSelector : MonoBehaviour
{
    private GameRunController mGameRunController;
    private HudView mHudView;

    private PopupManager mPopupManager;
    /// <summary>
    /// True between an AppMenu open and its matching close; other popups leave it unchanged.
    /// </summary>
    private bool mIsMenuPopupShown;

    private void Awake()
    {
        mGameRunController = FindObjectOfType<GameRunController>();
        PopupManager.Instance.OnPopupOpened += OnPopupOpened;
        PopupManager.Instance.OnPopupClosed += OnPopupClosed;
    }

    private void OnDestroy()
    {
        PopupManager.Instance.OnPopupOpened -= OnPopupOpened;
        PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
    }

    private void OnPopupOpened(Popup popup)
    {
        if (popup == Popup.AppMenu)
        {
            mIsMenuPopupShown = true;
        }
    }

    private void OnPopupClosed(Popup popup)
    {
        if (popup == Popup.AppMenu)
        {
            mIsMenuPopupShown = false;
        }
    }

    /// <summary>
    /// Starts the profile's current level as a new regular run, with a null final argument.
    /// </summary>
    private void RestartLevel()
    {
        mGameRunController.StartLevel(ProfileState.CurrentLevel, LevelMode.New, ChallengeType.Regular, null);
    }
}
