/*
 * Shows a native campaign while the game is in the LevelFailed state and hides it otherwise,
 * retrying until NativeCampaignService accepts it. Popups opened over it hide it and are counted,
 * and it comes back once all of them have closed; any game state change resets that count.
 */
using UnityEngine;
using System.Collections;

public class NativeCampaignController : MonoBehaviour {

    public Camera guiCamera;
    public RectTransform videoRect;

    private bool mIsNativeCampaignShowing;
    private string location = "homeScreen";
    /// <summary>
    /// Counts popups opened over the campaign: with two such popups open it is 2, and the campaign
    /// returns only when both have closed.
    /// </summary>
    private int mInterruptPopupsCount;

    public void Init(Scene scene)
    {
        GameStateManager.OnStateChanged += OnGameStateChanged;
        PopupManager.Instance.OnPopupOpened += OnPopupOpened;
        PopupManager.Instance.OnPopupClosed += OnPopupClosed;
    }

    private void OnDestroy()
    {
        GameStateManager.OnStateChanged -= OnGameStateChanged;
        PopupManager.Instance.OnPopupOpened -= OnPopupOpened;
        PopupManager.Instance.OnPopupClosed -= OnPopupClosed;
    }

    private void OnGameStateChanged(GameState state)
    {
        if (state == GameState.LevelFailed)
        {
            ShowNativeCampaign();
        }
        else
        {
            HideNativeCampaign();
        }

        mInterruptPopupsCount = 0;
    }

    private void OnPopupOpened(Popup popup)
    {
        if (mIsNativeCampaignShowing || mInterruptPopupsCount > 0)
        {
            // Popups opened while nothing shows and nothing is counted are ignored, so their
            // closing does not start the campaign.
            mInterruptPopupsCount++;
            if (mIsNativeCampaignShowing)
            {
                HideNativeCampaign();
            }
        }
    }

    private void OnPopupClosed(Popup popup)
    {
        if (mInterruptPopupsCount > 0)
        {
            mInterruptPopupsCount--;
            if (mInterruptPopupsCount == 0)
            {
                ShowNativeCampaign();
            }
        }
    }

    private void ShowNativeCampaign()
    {
        if (mIsNativeCampaignShowing)
        {
            return;
        }

        mIsNativeCampaignShowing = true;
        StartCoroutine(CheckNativeCampaignCoro());
    }

    private IEnumerator CheckNativeCampaignCoro()
    {
        // Loops while Show returns false, calling it again every 0.5 seconds.
        while (!NativeCampaignService.Instance.Show(location, videoRect, guiCamera))
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void HideNativeCampaign()
    {
        if (!mIsNativeCampaignShowing)
        {
            return;
        }

        mIsNativeCampaignShowing = false;
        // Stopping all coroutines also ends a retry loop that has not yet succeeded.
        StopAllCoroutines();
        NativeCampaignService.Instance.Hide();
    }
}
