// Stand-in for the game's SDK (PSDK), written from the game's calls: sign-in, leaderboard and
// achievements (one social service), consent, rate-us, app lifecycle and game-level data. Each
// keeps what the game reads back and prints what was asked.
namespace TabTale.Plugins.PSDK
{
	public interface IPsdkSocial
	{
		void Init();
		bool IsAuthenticated();
		void Authenticate();
		void SignOut();
		void SetPlayerScore(string leaderboardId, int score);
		void ShowLeaderboard();
		bool ReportProgress(string achievementId, float progress);
		void ShowAchievements();
	}

	public interface IPsdkConsent
	{
		bool ShouldShowPrivacyPolicyOption();
		void ShowPrivacySettings();
	}

	public interface IPsdkRateUs
	{
		void Show(bool b);
	}

	public interface IPsdkAppLifeCycleManager
	{
		void SetConfigParams(int a, int b, int c);
	}

	public interface IPsdkGameLevelData
	{
		string GetDataFileContent(string fileName, string extension);
	}

	/// <summary>
	/// Sign-in succeeds unless there is no internet (reported in the next frame); achievement reports
	/// are accepted.
	/// </summary>
	internal class PsdkSocial : IPsdkSocial
	{
		private bool mIsAuthenticated;

		public void Init() { PsdkUtils.Print("social init"); }
		public bool IsAuthenticated() { return mIsAuthenticated; }

		public void Authenticate()
		{
			mIsAuthenticated = !PsdkUtils.IsOffline();
			PsdkUtils.Print("social authenticate" + (mIsAuthenticated ? "" : " -> failed"));
			PsdkEventSystem eventSystem = PsdkEventSystem.Instance;
			eventSystem.Later(() => eventSystem.RaiseSocialAuthenticate(mIsAuthenticated));
		}

		public void SignOut()
		{
			mIsAuthenticated = false;
			PsdkUtils.Print("social signOut");
		}

		public void SetPlayerScore(string leaderboardId, int score) { PsdkUtils.Print("leaderboard setPlayerScore " + leaderboardId + " " + score); }
		public void ShowLeaderboard() { PsdkUtils.Print("leaderboard show"); }

		public bool ReportProgress(string achievementId, float progress)
		{
			PsdkUtils.Print("achievement reportProgress " + achievementId + " " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return true;
		}

		public void ShowAchievements() { PsdkUtils.Print("achievements show"); }
	}

	internal class PsdkConsent : IPsdkConsent
	{
		public bool ShouldShowPrivacyPolicyOption() { return false; }
		public void ShowPrivacySettings() { PsdkUtils.Print("consent showPrivacySettings"); }
	}

	internal class PsdkRateUs : IPsdkRateUs
	{
		public void Show(bool b) { PsdkUtils.Print("rateUs show " + b); }
	}

	internal class PsdkAppLifeCycleManager : IPsdkAppLifeCycleManager
	{
		public void SetConfigParams(int a, int b, int c) { PsdkUtils.Print("lifecycle setConfigParams " + a + " " + b + " " + c); }
	}

	/// <summary>
	/// Holds no files.
	/// </summary>
	internal class PsdkGameLevelData : IPsdkGameLevelData
	{
		public string GetDataFileContent(string fileName, string extension) { return null; }
	}
}
