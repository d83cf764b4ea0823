/*
 * Runs a five-second countdown inside a popup, updating a fill image and a whole-second label
 * every frame. OnPopupOpened restarts it. Update raises OnTimeExpired on each frame in which the
 * remaining time is zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimerController : MonoBehaviour
{
  private Single mRemainingTime;
  private const Single INITIAL_TIMER_VALUE = 5;

  [SerializeField]
  private Text mCountdownText;
  [SerializeField]
  private Image mCountdownFill;
  /// <summary>
  /// -1 never equals the ceiling of a non-negative time, so the first UpdateView always writes the
  /// label.
  /// </summary>
  private Int32 mLastRemainingTimeShown = -1;


  public event Action OnTimeExpired;

  
  public void OnTapOutsideOfPopup()
  {
    // Drops the fraction so a tap jumps to the next whole second. For example, 3.4 becomes 3.0 and
    // the label changes from 4 to 3.
    mRemainingTime = Mathf.Floor(mRemainingTime);
  }


  public void OnPopupOpened()
  {
    mRemainingTime = INITIAL_TIMER_VALUE;
    UpdateView();
  }


  private void Update()
  {
    mRemainingTime = Mathf.Max(0, mRemainingTime - Time.deltaTime);
    UpdateView();
    if (mRemainingTime == 0 && OnTimeExpired != null) {
      OnTimeExpired();
    }
  }


  private void UpdateView()
  {
    mCountdownFill.fillAmount = mRemainingTime / INITIAL_TIMER_VALUE;
    // Ceiling keeps the label on the upper second: 4.2 shows 5, and 4.0 shows 4. The text is
    // rewritten only when that number changes.
    Int32 integerRemainingTime = (Int32) Mathf.Ceil(mRemainingTime);
    if (integerRemainingTime == mLastRemainingTimeShown)
    {
      return;
    }

    mLastRemainingTimeShown = integerRemainingTime;
    mCountdownText.text = integerRemainingTime.ToString();
  }
}
