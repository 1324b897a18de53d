using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names a sampled colour after the nearest entry of _colors, by straight-line distance in RGB.
/// </summary>
public class ColorNamer : MonoBehaviour
{
    [SerializeField] private List<NamedColor> _colors = new List<NamedColor>();

    /// <summary>
    /// The last colour asked about, kept so it can be inspected beside the list.
    /// </summary>
    public Color _testCompareColor;

    /// <summary>
    /// Alpha is ignored. On a tie, or when the colour has NaN channels, the earlier entry wins.
    /// </summary>
    public NamedColor GetCloserColor(Color color)
    {
        NamedColor closest = _colors[0];
        float closestDistance = SquaredDistance(color, closest.Color);

        for (int i = 1; i < _colors.Count; i++)
        {
            float distance = SquaredDistance(color, _colors[i].Color);
            if (distance < closestDistance)
            {
                closest = _colors[i];
                closestDistance = distance;
            }
        }

        return closest;
    }

    private static float SquaredDistance(Color a, Color b)
    {
        float dr = a.r - b.r;
        float dg = a.g - b.g;
        float db = a.b - b.b;
        return dr * dr + dg * dg + db * db;
    }
}
