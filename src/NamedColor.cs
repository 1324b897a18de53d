using UnityEngine;

/// <summary>
/// A colour with the id saved to prefs and a name for the log.
/// </summary>
[System.Serializable]
public class NamedColor
{
    public int Id;
    public string Name;
    public Color Color;
}
