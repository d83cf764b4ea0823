/*
 * Each time it is enabled, shows four slots: a stickman for each cleared mission level, and a
 * circle and label for each remaining one.
 */
using UnityEngine;
using UnityEngine.UI;

public class HarmlessSpreeProgressIndicator : MonoBehaviour {

    private const int MAX_PROGRESS = 4;

    private readonly Color ACTIVE_COLOR = Utils.ColorFromRgb(127, 205, 94);
    private readonly Color INACTIVE_COLOR = Utils.ColorFromRgb(180, 180, 180);

    [SerializeField]
    private Image[] mStickmanImages;
    [SerializeField]
    private Image[] mCircleImages;
    [SerializeField]
    private Text[] mLabels;

    private void OnEnable()
    {
        HarmlessSpreeMission harmlessSpreeMission = MissionHolder.Instance.GetMission(MissionId.HarmlessSpree) as HarmlessSpreeMission;
        int progress = Mathf.Min(harmlessSpreeMission.CurrentProgress, MAX_PROGRESS);

        for (int i = 0; i < MAX_PROGRESS; i++)
        {
            mStickmanImages[i].enabled = progress > i;
            mLabels[i].enabled = progress <= i;
            mCircleImages[i].enabled = progress <= i;
            // The next slot to play is also green, since the test is >=: at progress 2, slots 0
            // and 1 show stickmen, slot 2 a green circle and slot 3 a grey one.
            mCircleImages[i].color = progress >= i ? ACTIVE_COLOR : INACTIVE_COLOR;
        }
    }
}
