using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the opacity of UI elements.
/// </summary>
public static class AlphaExtensions
{
    public static void SetAlpha(this CanvasGroup canvasGroup, float alpha)
    {
        canvasGroup.alpha = alpha;
    }

    /// <summary>
    /// Changes only the alpha of the graphic's color.
    /// </summary>
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
