using UnityEngine;

// Closes the skip level popup if the time to decide has passed.

public class SkipLevelCountdownMediator : MonoBehaviour
{
	[SerializeField] CountdownTimerController mCountdownTimer;
	[SerializeField] SkipLevelPopup mSkipLevelPopup;

	void Awake()
	{
		mCountdownTimer.OnTimeExpired += OnTimeExpired;
	}

	/// <summary>
	/// When the decision time runs out, the popup closes without skipping.
	/// </summary>
	void OnTimeExpired()
	{
		mSkipLevelPopup.ClosePopup();
	}
}
