/*
 * Rewrites the label every frame with the starter pack's remaining offer time.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarterPackTimerView : MonoBehaviour
{
	[SerializeField] Text mTimerLabel;

	void Update()
	{
		mTimerLabel.text = Utils.TimeSpanToString(StarterPack.RemainingTime);
	}
}
