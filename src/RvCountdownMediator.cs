/*
 * When the countdown expires, closes the top popup and reports no revive through
 * RevivePopup.NoRevive, which raises Stop.
 */
using UnityEngine;

public class RvCountdownMediator : MonoBehaviour
{
    [SerializeField] private RevivePopup mRevivePopup;
    [SerializeField] private CountdownTimerController mCountdownTimer;

    private void Awake()
    {
        mCountdownTimer.OnTimeExpired += OnTimeExpired;
    }

    private void OnTimeExpired()
    {
        PopupManager.Instance.ClosePopup();
        RevivePopup.NoRevive();
    }
}
