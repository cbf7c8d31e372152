using UnityEngine;

/// <summary>
/// Small numeric helpers for the game rules.
/// </summary>
public static class YMath
{
    public static bool Approximately(float a, float b)
    {
        return Mathf.Approximately(a, b);
    }

    public static float ZeroIfNegative(float value)
    {
        return value < 0.0f ? 0.0f : value;
    }

    /// <summary>
    /// Wraps value into [min, max): with min 0 and max 3, 3 gives 0 and -1 gives 2.
    /// </summary>
    public static int Repeat(int value, int min, int max)
    {
        int range = max - min;
        int offset = (value - min) % range;
        if (offset < 0)
        {
            offset += range;
        }
        return min + offset;
    }
}
