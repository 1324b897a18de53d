using UnityEngine;

/// <summary>
/// Vector helpers.
/// </summary>
public static class VectorTools
{
    /// <summary>
    /// True when both components are approximately equal, as FloatTools.IsApproximately decides.
    /// </summary>
    public static bool IsAproximately(Vector2 a, Vector2 b)
    {
        return FloatTools.IsApproximately(a.x, b.x) && FloatTools.IsApproximately(a.y, b.y);
    }
}
