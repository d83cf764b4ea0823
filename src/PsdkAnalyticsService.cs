/*
 * Forwards each event's name and parameters unchanged to the PSDK analytics service, with
 * LOGGING_TYPE and a false final flag.
 */
using System.Collections.Generic;
using TabTale.Plugins.PSDK;

class PsdkAnalyticsService : AnalyticsService {
  private const long LOGGING_TYPE = 4L;

  public override void LogEvent(string eventName, Dictionary<string, object> eventParameters) {
    PSDKMgr.Instance.GetAnalyticsService().LogEvent(
        LOGGING_TYPE,
        eventName,
        eventParameters,
        false);
  }
}
