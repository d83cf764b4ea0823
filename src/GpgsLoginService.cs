/*
 * Holds a swappable login service, NullGpgsLoginService by default, and static OnLoggedIn and
 * OnLoggedOut events that subclasses raise through NotifyLoggedIn and NotifyLoggedOut. Because the
 * events are static, subscribers stay attached when SetServiceImplementation swaps the
 * implementation.
 */
using System;

public abstract class GpgsLoginService {
  private static GpgsLoginService mService = new NullGpgsLoginService();

  public static GpgsLoginService Instance {
    get {
      return mService;
    }
  }

  public static event Action OnLoggedIn;
  public static event Action OnLoggedOut;

  public static void SetServiceImplementation(GpgsLoginService service) {
    mService = service;
  }

  public abstract bool IsLoggedIn();
  public abstract void Login();
  public abstract void Logout();

  protected void NotifyLoggedIn() {
    if (OnLoggedIn != null) {
      OnLoggedIn();
    }
  }

  protected void NotifyLoggedOut() {
    if (OnLoggedOut != null) {
      OnLoggedOut();
    }
  }
}
