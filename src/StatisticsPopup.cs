/*
 * Opens the statistics popup and fills it with the share of players who passed a level and the
 * average attempts. ShowStatisticsForLevel opens through PopupManager first, which activates the
 * popup object and runs its Awake, so the static instance is set before the text is written.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticsPopup : MonoBehaviour
{
    public static void ShowStatisticsForLevel(int levelIndex)
    {
        PopupManager.Instance.OpenPopup(Popup.Statistics);
        LevelStatisticsEntry statistics = GlobalPlayerStatistics.GetStatisticsForLevel(levelIndex);
        // smInstance comes from Awake, which the activation in OpenPopup triggers.
        smInstance.UpdateText(statistics);
    }

    public void OnCloseButtonClicked()
    {
        PopupManager.Instance.ClosePopup();
    }

    private void UpdateText(LevelStatisticsEntry statistics)
    {
        // Fraction becomes percent: 0.1234 gives 12.34, which FormatPercentage shows as 12%.
        mPercentageOfPlayers.text = string.Format(PLAYER_PERCENTAGE_TEXT, FormatPercentage(statistics.PlayerPercentage * 100.0f));
        mAverageAttempts.text = string.Format(AVERAGE_ATTEMPTS_TEXT, FormatValue(statistics.AverageAttempts));
    }

    private static string FormatPercentage(float percentage)
    {
        // Precision shrinks as the value grows: 0.456 shows as "0.46%" and 4.56 as "4.6%", while
        // 10 or more is rounded to a whole number.
        if (percentage < 1.0f)
        {
            return string.Format("{0:0.00}%", percentage);
        }
        else if (percentage < 10.0f)
        {
            return string.Format("{0:0.0}%", percentage);
        }
        else
        {
            return string.Format("{0:0.}%", percentage);
        }
    }

    private static string FormatValue(float value)
    {
        // Averages under 10 keep one decimal, so 3.46 shows as "3.5"; larger values are rounded to
        // whole numbers.
        if (value < 10.0f)
        {
            return string.Format("{0:0.0}", value);
        }
        else
        {
            return string.Format("{0:0.}", value);
        }
    }

    private void Awake()
    {
        smInstance = this;
    }

    private static StatisticsPopup smInstance;
    [SerializeField]
    private Text mPercentageOfPlayers;
    [SerializeField]
    private Text mAverageAttempts;

    /// <summary>
    /// A Unity rich-text colour tag wraps the formatted number.
    /// </summary>
    private const string PLAYER_PERCENTAGE_TEXT = "<color=#FF669CFF>{0}</color> OF THE PLAYERS PASSED THIS LEVEL";
    private const string AVERAGE_ATTEMPTS_TEXT = "LEVEL PASS AVERAGE IS <color=#FF669CFF>{0}</color> ATTEMPTS";
}
