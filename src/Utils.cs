/*
 * Small generic helpers: a swap, growing a list with default values, formatting a TimeSpan and
 * building a Color from 0 to 255 components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utils {
  public static void Swap<T>(ref T lhs, ref T rhs) {
    T t = lhs; lhs = rhs; rhs = t;
  }

  public static void ResizeUpwards<T>(ref List<T> list, int size) {
    var diff = size - list.Count;
    // Never shrinks: a size at or below Count leaves the list as it is.
    if (diff > 0) {
      list.AddRange(Enumerable.Repeat(default(T), diff));
    }
  }

  public static string TimeSpanToString(TimeSpan timeSpan) {
    // The total hours are shown; a span of 25 hours prints as 25:00:00.
    return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
  }

  public static Color ColorFromRgb(int r, int g, int b) {
    // Each component is divided by 255, so (255, 128, 0) gives about (1, 0.5, 0) with alpha 1.
    return new Color(r / 255f, g / 255f, b / 255f);
  }
}
