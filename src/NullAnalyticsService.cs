/*
 * Writes each event to the Unity log as its name followed by its parameters as JSON.
 */
using System.Collections.Generic;
using UnityEngine;

public class NullAnalyticsService : AnalyticsService {
  public override void LogEvent(string eventName, Dictionary<string, object> eventParameters) {
    Debug.Log(string.Format("{0} - {1}", eventName, JsonUtils.ToJsonString(eventParameters)));
  }
}
