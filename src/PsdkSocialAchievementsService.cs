/*
 * Reports achievement progress to the PSDK social service and opens its achievements view, saving
 * progress under prefKey only when the report returns true.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

internal class PsdkSocialAchievementsService : SocialAchievementsService
{
    public PsdkSocialAchievementsService()
    {
    }

    public override void UnlockAchievement(string achievementKey, float progress, string prefKey)
    {
        if(PSDKMgr.Instance.GetSocial().ReportProgress(achievementKey, progress))
        {
            PlayerPrefs.SetFloat(prefKey, progress);
            PlayerPrefs.Save();
        }
    }

    public override void ShowAchievementsImpl()
    {
        PSDKMgr.Instance.GetSocial().ShowAchievements();
    }
}
