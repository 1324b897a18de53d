/*
 * When _isIphoneX is set, OnEnable changes its RectTransform's anchored position, anchors and size
 * and then forces a canvas update. Each UIModificableProperty gives an absolute value or an offset
 * to add or subtract. With _runOnce, only the first enable is considered.
 */
using UnityEngine;

public class iPhoneXUIAdjuster : MonoBehaviour
{
#pragma warning disable 0414 // private field assigned but not used.

    [Header("Properties")]
    [SerializeField]
    private UIModificableProperty _anchoredPosition;
    [SerializeField] private UIModificableProperty _anchorMin;
    [SerializeField] private UIModificableProperty _anchorMax;
    [SerializeField] private UIModificableProperty _sizeDelta;

    private RectTransform _rectTransform;
    private bool _alreadyUpdated = false;
    private bool _isIphoneX = false;
    [Header("RectTransform")]
    [SerializeField] private bool _runOnce = true;

#pragma warning restore 0414 // private field assigned but not used.
    private void OnEnable()
    {
        // The first enable sets the flag whether or not any changes were applied, so with _runOnce
        // later enables never apply them.
        if (_runOnce && _alreadyUpdated) return;

        if (_rectTransform == null) _rectTransform = GetComponent<RectTransform>();
        if (_isIphoneX) ForceUpdateUI();

        _alreadyUpdated = true;
            
    }

    private void ForceUpdateUI()
    {
        _rectTransform.anchoredPosition = ForceUpdateRectProperty(_rectTransform.anchoredPosition, _anchoredPosition);
        _rectTransform.anchorMin = ForceUpdateRectProperty(_rectTransform.anchorMin, _anchorMin);
        _rectTransform.anchorMax = ForceUpdateRectProperty(_rectTransform.anchorMax, _anchorMax);
        _rectTransform.sizeDelta = ForceUpdateRectProperty(_rectTransform.sizeDelta, _sizeDelta);

        // Forces the layout to rebuild now so the new values take effect this frame.
        Canvas.ForceUpdateCanvases();
    }

    private Vector2 ForceUpdateRectProperty(Vector2 property, UIModificableProperty modification)
    {
        // A property with Apply off keeps its current value unchanged.
        if (!modification.Apply) return property;

        // A mode outside the three cases leaves both values at 0 and returns (0, 0).
        float x=0, y=0;
        switch (modification.Mode)
        {
            case UIModifyMethod.Absolute:
                x = modification.Value.x;
                y = modification.Value.y;
                break;
            // An anchored position of (0, -20) with Add (0, 44) becomes (0, 24).
            case UIModifyMethod.Add:
                x = property.x + modification.Value.x;
                y = property.y + modification.Value.y;
                break;
            case UIModifyMethod.Subtract:
                x = property.x - modification.Value.x;
                y = property.y - modification.Value.y;
                break;
            default:
                break;
        }

        return new Vector2(x, y);

    }
}
