/*
 * Writes the mission's remaining time, zero once ended, to a label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionTimerView : MonoBehaviour {

    [SerializeField]
    private Text mTimerLabel;

    private void Update()
    {
        mTimerLabel.text = Utils.TimeSpanToString(MissionState.Instance.RemainingTime);
    }
}
