/*
 * Login only requests PSDK authentication, and OnLoggedIn fires later when the PSDK social
 * authenticate event reports success. Logout signs out and raises OnLoggedOut at once.
 */
using TabTale.Plugins.PSDK;

public class PsdkGpgsLoginService : GpgsLoginService {
  public PsdkGpgsLoginService() {
    PsdkSingleton<PsdkEventSystem>.Instance.onSocialAuthenticate += OnSocialAuthenticate;
  }

  public override bool IsLoggedIn() {
    return PSDKMgr.Instance.GetSocial().IsAuthenticated();
  }

  public override void Login() {
    PSDKMgr.Instance.GetSocial().Authenticate();
  }

  public override void Logout() {
    PSDKMgr.Instance.GetSocial().SignOut();
    NotifyLoggedOut();
  }

  private void OnSocialAuthenticate(bool isSuccess) {
    if (isSuccess) {
      NotifyLoggedIn();
    }
  }
}
