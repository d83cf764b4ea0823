/*
 * Runs a 24-hour lock whose start time is kept in PlayerPrefs. Awake loads that time, and a
 * coroutine checks once a second. When 24 hours have passed, it restarts the lock from now and
 * raises OnTimerLockExpired. With no saved or parseable time, the lock starts seven days back, so
 * it expires on the first check.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimerLock : MonoBehaviour {
  private const string LOCK_TIME_STAMP_KEY = "lockTimeStamp";

  private DateTime mLockTimeStamp;

  private static TimerLock smInstance;

  public event Action OnTimerLockExpired;

  public static TimerLock Instance {
    get { return smInstance; }
  }

  public TimeSpan GetRemainingTimeUntilUnlock() {
    var now = DateTime.Now;
    var span = now - mLockTimeStamp;

    // At 30 hours, the span gives zero; at 6 hours, it leaves 18 hours remaining.
    if (span.TotalHours >= 24.0) {
      return new TimeSpan(0);
    }

    return new TimeSpan(24, 0, 0) - span;
  }

  private void Awake() {
    smInstance = this;
    mLockTimeStamp = GetLockTimeStamp();
    StartCoroutine(NotifyIfLockExpiredAndMarkTime());
  }

  private bool HasExpired() {
    // An exact zero only comes from the 24-hour branch.
    return GetRemainingTimeUntilUnlock().TotalSeconds == 0;
  }

  private IEnumerator NotifyIfLockExpiredAndMarkTime() {
    while (true) {
      yield return new WaitForSeconds(1.0f);

      if (HasExpired()) {
        SetLockTimeStamp(DateTime.Now);

        if (OnTimerLockExpired != null) {
          OnTimerLockExpired();
        }
      }
    }
  }

  private DateTime GetLockTimeStamp() {
    DateTime timeStamp;

    if (DateTime.TryParse(PlayerPrefs.GetString(LOCK_TIME_STAMP_KEY), out timeStamp)) {
      return timeStamp;
    }

    return DateTime.Now - TimeSpan.FromDays(7);
  }

  private void SetLockTimeStamp(DateTime timeStamp) {
    mLockTimeStamp = timeStamp;
    // The time is written with the current culture's ToString format, which TryParse in
    // GetLockTimeStamp reads back.
    PlayerPrefs.SetString(LOCK_TIME_STAMP_KEY, timeStamp.ToString());
  }
}
