/// <summary>
/// Keeps login state in a local flag that Login and Logout set at once, raising the matching event.
/// </summary>
public class NullGpgsLoginService : GpgsLoginService {
  private bool mIsLoggedIn;

  public override bool IsLoggedIn() {
    return mIsLoggedIn;
  }

  public override void Login() {
    mIsLoggedIn = true;
    NotifyLoggedIn();
  }

  public override void Logout() {
    mIsLoggedIn = false;
    NotifyLoggedOut();
  }
}
