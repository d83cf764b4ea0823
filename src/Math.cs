/*
 * Wraps floats and ints into [0, range) for a positive range, including negative inputs.
 */
using UnityEngine;

public static class Math {
    public static float Wrap(float value, float range) {
        return value - range * Mathf.Floor(value / range);
    }

    public static int Wrap(int value, int range) {
        int remainder = value % range;
        // C# % keeps the dividend's sign: -7 % 5 is -2, so 5 + -2 gives 3.
        return remainder >= 0 ? remainder : range + remainder;
    }

}
