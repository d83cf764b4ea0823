/*
 * Wraps values into the range from 0 up to range; -1 with range 4 gives 3 in both forms.
 */
using UnityEngine;

namespace RunAround.Utils {
  public static class Math {
    public static float Wrap(this float value, float range) {
      return value - range * Mathf.Floor(value / range);
    }

    public static int Wrap(int value, int range) {
      var mod = value % range;
      return mod >= 0 ? mod : range + mod;
    }
  }
}
