using UnityEngine;

/// <summary>
/// A colour with the id saved to prefs and the name shown to the user.
/// </summary>
[System.Serializable]
public class NamedColor
{
    public int Id;
    public string Name;
    public Color Color;
}
