using UnityEngine;

/// <summary>
/// Size helpers that keep an aspect ratio.
/// </summary>
public static class AspectRatioResize
{
    /// <summary>
    /// Scales size to the smallest size of the same ratio that covers the area, e.g. 1280x720
    /// over 1080x1920 gives about 3413x1920.
    /// </summary>
    public static Vector2 ToFillArea(Vector2 size, Vector2 area)
    {
        float scale = System.Math.Max(area.x / size.x, area.y / size.y);
        return new Vector2(size.x * scale, size.y * scale);
    }
}
