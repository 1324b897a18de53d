using UnityEngine;

/// <summary>
/// Size and position of a RectTransform in pixels, whatever its anchors: the position is the
/// rect's lower left corner measured from the parent's lower left corner, y up.
/// </summary>
public static class RectTransformExtensions
{
    public static Vector2 GetSizeIgnoringAnchors(this RectTransform rt)
    {
        return rt.rect.size;
    }

    public static Vector2 GetParentSizeIgnoringAnchors(this RectTransform rt)
    {
        RectTransform parent = rt.parent as RectTransform;
        return parent == null ? Vector2.zero : parent.rect.size;
    }

    /// <summary>
    /// Changes sizeDelta so the rect gets this size. By default the lower left corner stays in
    /// place; with keepCorner false the pivot stays in place instead.
    /// </summary>
    public static void SetSizeIgnoringAnchors(this RectTransform rt, Vector2 size, bool keepCorner = true)
    {
        Vector2 corner = rt.GetPositionIgnoringAnchorsAndPivot();
        Vector2 anchorsSize = (rt.anchorMax - rt.anchorMin) * rt.GetParentSizeIgnoringAnchors();
        rt.sizeDelta = size - anchorsSize;
        if (keepCorner)
        {
            rt.SetPositionIgnoringAnchorsAndPivot(corner);
        }
    }

    public static void SetWidthIgnoringAnchors(this RectTransform rt, float width)
    {
        rt.SetSizeIgnoringAnchors(new Vector2(width, rt.GetSizeIgnoringAnchors().y));
    }

    public static void SetHeightIgnoringAnchors(this RectTransform rt, float height)
    {
        rt.SetSizeIgnoringAnchors(new Vector2(rt.GetSizeIgnoringAnchors().x, height));
    }

    public static Vector2 GetPositionIgnoringAnchorsAndPivot(this RectTransform rt)
    {
        return rt.anchorMin * rt.GetParentSizeIgnoringAnchors() + rt.anchoredPosition - rt.sizeDelta * rt.pivot;
    }

    public static void SetPositionIgnoringAnchorsAndPivot(this RectTransform rt, Vector2 position)
    {
        rt.anchoredPosition += position - rt.GetPositionIgnoringAnchorsAndPivot();
    }

    public static void SetPositionYIgnoringAnchorsAndPivot(this RectTransform rt, float y)
    {
        rt.SetPositionIgnoringAnchorsAndPivot(new Vector2(rt.GetPositionIgnoringAnchorsAndPivot().x, y));
    }

    /// <summary>
    /// Puts the pivot at a fraction of the parent's size, e.g. (0.5, 0.5) at the parent's centre.
    /// </summary>
    public static void SetPositionRelativeIgnoringAnchors(this RectTransform rt, Vector2 relativePosition)
    {
        Vector2 pivotPosition = rt.GetPositionIgnoringAnchorsAndPivot() + rt.GetSizeIgnoringAnchors() * rt.pivot;
        rt.anchoredPosition += relativePosition * rt.GetParentSizeIgnoringAnchors() - pivotPosition;
    }
}
