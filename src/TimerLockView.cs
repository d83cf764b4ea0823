/*
 * Shows either the number of rewarded videos remaining or a countdown to unlock, recomputed on
 * enable and again every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerLockView : MonoBehaviour
{
    [SerializeField]
    private GameObject mRvTimerHolder;
    
    [SerializeField]
    private Text mRvTimerLabel;

    [SerializeField]
    private GameObject mRemainingRvHolder;

    [SerializeField]
    private Text mRemainingRvLabel;
    
    private void OnEnable()
    {
        UpdateView();
    }

    private void Update()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        int remainingRvCount = RvService.Instance.GetRemainingRvCount();
        // The count holder hides when rewarded videos are infinite or none remain, and the timer
        // holder shows only at zero. With infinite videos and a count of zero, only the timer
        // shows.
        mRemainingRvHolder.SetActive(!CoinConfig.Instance.HasInfiniteRvs() && remainingRvCount > 0);
        mRvTimerHolder.SetActive(remainingRvCount == 0);
        mRemainingRvLabel.text = remainingRvCount.ToString();
        // Both labels are updated even while their holders are hidden.
        mRvTimerLabel.text = Utils.TimeSpanToString(TimerLock.Instance.GetRemainingTimeUntilUnlock());
    }
}
