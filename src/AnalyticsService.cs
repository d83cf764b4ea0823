/*
 * Holds one analytics sink for the whole process, reached through Instance. It starts as
 * NullAnalyticsService until SetServiceImplementation replaces it.
 */
using System.Collections.Generic;

public abstract class AnalyticsService {
  private static AnalyticsService mService = new NullAnalyticsService();

  public abstract void LogEvent(string eventName, Dictionary<string, object> eventParameters);

  public static AnalyticsService Instance {
    get {
      return mService;
    }
  }

  public static void SetServiceImplementation(AnalyticsService service) {
    AnalyticsService.mService = service;
  }
}
