/// <summary>
/// Float helpers for layout values, where a thousandth of a unit is no difference.
/// </summary>
public static class FloatTools
{
    private const float Tolerance = 0.001f;

    public static bool IsApproximately(float a, float b)
    {
        return System.Math.Abs(a - b) < Tolerance;
    }

    /// <summary>
    /// Clamps the value into min..max, e.g. 1.2 in 0..1 gives 1.
    /// </summary>
    public static float Normalize(float value, float min, float max)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }
}
