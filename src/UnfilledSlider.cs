/*
 * Sizes two fill bars on either side of a slider handle, leaving the handle's own width unfilled.
 * It runs only on value changes, so the bars keep their old size until the first change after
 * enabling.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnfilledSlider : MonoBehaviour
{
    [SerializeField]
    private Slider _slider;
    [SerializeField]
    private RectTransform _container;
    [SerializeField]
    private RectTransform _preFill;
    [SerializeField]
    private RectTransform _postFill;
    [SerializeField]
    private RectTransform _handle;
    
    private void 
    OnEnable ()
    {
        _slider.onValueChanged.AddListener (UpdateSlider);
    }
    
    private void 
    OnDisable ()
    {
        _slider.onValueChanged.RemoveListener (UpdateSlider);
    }

    private void
    UpdateSlider (float value)
    {
        // For example, a 400-wide container, a 20-wide handle and normalizedValue 0.25 give a
        // pre-fill of 100 - 10 = 90 and a post-fill of 300 - 10 = 290. Together that is 380, the
        // container minus the handle.
        var preFillWidth = _container.rect.width * _slider.normalizedValue;
        preFillWidth -= _handle.rect.width * 0.5f;

        var postFillWidth = _container.rect.width * (1f - _slider.normalizedValue);
        postFillWidth -= _handle.rect.width * 0.5f;

        // Only the width changes; each bar keeps its current height.
        _preFill.sizeDelta = new Vector2 (preFillWidth, _preFill.sizeDelta.y);
        _postFill.sizeDelta = new Vector2 (postFillWidth, _postFill.sizeDelta.y);
    }
}
