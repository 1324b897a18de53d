using UnityEngine;

/// <summary>
/// Positions a RectTransform through its anchors. Anchor coordinates are fractions of the
/// parent's rect, (0, 0) its lower left and (1, 1) its upper right corner; the anchors position
/// is anchorMin. Canvas coordinates are the same fractions of the root rect, the canvas, which
/// covers the screen.
/// </summary>
public static class AnchorExtensions
{
    /// <summary>
    /// anchorMin, or with center the middle between anchorMin and anchorMax.
    /// </summary>
    public static Vector2 GetAnchorsPosition(this RectTransform rt, bool center = false)
    {
        return center ? (rt.anchorMin + rt.anchorMax) * 0.5f : rt.anchorMin;
    }

    /// <summary>
    /// Moves both anchors so anchorMin lands on the position; the anchors keep their size.
    /// </summary>
    public static void SetAnchorsPosition(this RectTransform rt, Vector2 position)
    {
        Vector2 size = rt.GetAnchorsSize();
        rt.anchorMin = position;
        rt.anchorMax = position + size;
    }

    public static Vector2 GetAnchorsSize(this RectTransform rt)
    {
        return rt.anchorMax - rt.anchorMin;
    }

    /// <summary>
    /// Moves anchorMax, or with keepCenter both anchors around their middle.
    /// </summary>
    public static void SetAnchorsSize(this RectTransform rt, Vector2 size, bool keepCenter = false)
    {
        Vector2 min = keepCenter ? rt.GetAnchorsPosition(true) - size * 0.5f : rt.anchorMin;
        rt.anchorMin = min;
        rt.anchorMax = min + size;
    }

    /// <summary>
    /// A screen pixel in the anchor coordinates of this rect's parent.
    /// </summary>
    public static Vector2 ScreenSpaceToAnchorCoordinates(this RectTransform rt, Vector2 screenPosition)
    {
        return rt.CanvasAnchorCoordinatesToThisAnchorCoordinates(Divide(screenPosition, new Vector2(Screen.width, Screen.height)));
    }

    /// <summary>
    /// Canvas anchor coordinates in the anchor coordinates of this rect's parent.
    /// </summary>
    public static Vector2 CanvasAnchorCoordinatesToThisAnchorCoordinates(this RectTransform rt, Vector2 canvasPosition)
    {
        Vector2 parentMin;
        Vector2 parentSize;
        GetParentCanvasRect(rt, out parentMin, out parentSize);
        return Divide(canvasPosition - parentMin, parentSize);
    }

    /// <summary>
    /// Where the rect would sit with its anchors at this position, as a fraction of the room the
    /// canvas leaves it: 0 touches the canvas' left (bottom) edge, 1 its right (top) edge.
    /// </summary>
    public static Vector2 GetInsideOfCanvasCoordinateFromAnchorCoordinate(this RectTransform rt, Vector2 anchorPosition)
    {
        Vector2 parentMin;
        Vector2 parentSize;
        GetParentCanvasRect(rt, out parentMin, out parentSize);
        Vector2 corner = parentMin + (anchorPosition + GetCornerOffset(rt)) * parentSize;
        return Divide(corner, Vector2.one - GetSizeInParent(rt) * parentSize);
    }

    /// <summary>
    /// The inverse of GetInsideOfCanvasCoordinateFromAnchorCoordinate.
    /// </summary>
    public static Vector2 GetAnchorCoordinateFromInsideOfCanvasCoordinate(this RectTransform rt, Vector2 insidePosition)
    {
        Vector2 parentMin;
        Vector2 parentSize;
        GetParentCanvasRect(rt, out parentMin, out parentSize);
        Vector2 corner = insidePosition * (Vector2.one - GetSizeInParent(rt) * parentSize);
        return Divide(corner - parentMin, parentSize) - GetCornerOffset(rt);
    }

    /// <summary>
    /// The anchors position that puts the rect just outside its parent: 0 fully left of (below)
    /// it, 1 fully right of (above) it.
    /// </summary>
    public static Vector2 GetAnchorCoordinateFromOutsideOfContainerCoordinate(this RectTransform rt, Vector2 outsidePosition)
    {
        Vector2 size = GetSizeInParent(rt);
        Vector2 corner = outsidePosition * (Vector2.one + size) - size;
        return corner - GetCornerOffset(rt);
    }

    /// <summary>
    /// The anchors position that puts the rect just outside the canvas: 0 fully left of (below)
    /// it, 1 fully right of (above) it.
    /// </summary>
    public static Vector2 GetAnchorCoordinateFromOutsideOfCanvasCoordinate(this RectTransform rt, Vector2 outsidePosition)
    {
        Vector2 parentMin;
        Vector2 parentSize;
        GetParentCanvasRect(rt, out parentMin, out parentSize);
        Vector2 size = GetSizeInParent(rt) * parentSize;
        Vector2 corner = outsidePosition * (Vector2.one + size) - size;
        return Divide(corner - parentMin, parentSize) - GetCornerOffset(rt);
    }

    /// <summary>
    /// The parent's rect in canvas coordinates; a rect without a parent is the canvas itself.
    /// </summary>
    private static void GetParentCanvasRect(RectTransform rt, out Vector2 min, out Vector2 size)
    {
        RectTransform parent = rt.parent as RectTransform;
        if (parent == null)
        {
            min = Vector2.zero;
            size = Vector2.one;
            return;
        }
        GetCanvasRect(parent, out min, out size);
    }

    private static void GetCanvasRect(RectTransform rt, out Vector2 min, out Vector2 size)
    {
        GetParentCanvasRect(rt, out min, out size);
        if (rt.parent as RectTransform == null)
        {
            return;
        }
        Vector2 parentPixels = rt.GetParentSizeIgnoringAnchors();
        min += Divide(rt.GetPositionIgnoringAnchorsAndPivot(), parentPixels) * size;
        size = Divide(rt.rect.size, parentPixels) * size;
    }

    /// <summary>
    /// The rect's lower left corner from anchorMin, in anchor coordinates.
    /// </summary>
    private static Vector2 GetCornerOffset(RectTransform rt)
    {
        return Divide(rt.anchoredPosition - rt.sizeDelta * rt.pivot, rt.GetParentSizeIgnoringAnchors());
    }

    private static Vector2 GetSizeInParent(RectTransform rt)
    {
        return Divide(rt.rect.size, rt.GetParentSizeIgnoringAnchors());
    }

    /// <summary>
    /// Divides by component; a zero divisor gives zero.
    /// </summary>
    private static Vector2 Divide(Vector2 a, Vector2 b)
    {
        return new Vector2(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y);
    }
}
