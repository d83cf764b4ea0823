/*
 * Serializable jump tuning. From a maximum height and the times to apex and to ground, it derives
 * the launch velocity and separate rising and falling gravities.
 */
using System;
using UnityEngine;

[Serializable]
public class Jump
{
	public Single terminationVelocity = 0;
	public Single timeToApex = 1.0f;
	public Single timeToGround = 1.0f;
	public Single maxHeight = 10.0f;
	public Single jumpSpeedIncreaseFactor = 1.0f;
	public Single jumpDelayInterval = 0.35f;


  public Single GetJumpVelocity()
  {
    // With the defaults (height 10, time 1) this is 10 + 20 × 1 × 0.5 = 20, which equals 2 ×
    // height / time.
    return maxHeight / timeToApex + GetRaiseGravity() * timeToApex * 0.5f;
  }


  public Single GetRaiseGravity()
  {
    // From h = g t² / 2, g = 2h / t². With the defaults, 2 × 10 / 1 = 20.
    return 2 * maxHeight / (timeToApex * timeToApex);
  }


  public Single GetFallGravity()
  {
    return 2 * maxHeight / (timeToGround * timeToGround);
  }
}
