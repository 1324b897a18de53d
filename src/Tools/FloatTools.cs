using UnityEngine;

/// <summary>
/// Float helpers for layout values, where a thousandth of a unit is no difference.
/// </summary>
public static class FloatTools
{
    private const float Tolerance = 0.001f;

    public static bool IsApproximately(float a, float b)
    {
        return Mathf.Abs(a - b) < Tolerance;
    }

    /// <summary>
    /// Clamps the value into min..max, e.g. 1.2 in 0..1 gives 1.
    /// </summary>
    public static float Normalize(float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }
}
