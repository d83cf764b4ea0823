/*
 * Holds the shared achievements service, a NullSocialAchievementsService until
 * SetServiceImplementation replaces it. ShowAchievements opens the no-internet popup when the
 * network is unreachable and otherwise passes the call to the subclass's ShowAchievementsImpl.
 */
using UnityEngine;

public abstract class SocialAchievementsService
{
	public static SocialAchievementsService Instance {
		get {
			return mService;
		}
	}

	public static void SetServiceImplementation(SocialAchievementsService service) {
		mService = service;
	}

	public void ShowAchievements () {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			PopupManager.Instance.OpenPopup (Popup.NoInternet);
		} else {			
			ShowAchievementsImpl ();
		}
	}

	public abstract void UnlockAchievement (string achievementKey, float progress, string prefKey);

	public abstract void ShowAchievementsImpl ();

	protected SocialAchievementsService ()
	{
	}
		
	private static SocialAchievementsService mService = new NullSocialAchievementsService();
}

public class NullSocialAchievementsService : SocialAchievementsService
{
	public NullSocialAchievementsService()
	{
	}
		
	public override void UnlockAchievement (string achievementKey, float progress, string prefKey)
	{
		// Saves progress locally without any remote report, so local achievement state still
		// advances with the default service.
		PlayerPrefs.SetFloat (prefKey, progress);
		PlayerPrefs.Save ();
		Debug.Log (string.Format ("Unlocked and saved achievement:: '{0}' with key:: '{1}'", prefKey, achievementKey));
	}

	public override void ShowAchievementsImpl()
	{
		Debug.Log ("Show Achievements");
	}
}
