using UnityEngine;

/// <summary>
/// A change to one Vector2 property of a RectTransform, set in the scene.
/// </summary>
[System.Serializable]
public struct UIModificableProperty
{
    public bool Apply;
    public UIModifyMethod Mode;
    public Vector2 Value;
}
