/*
 * A 0–1 slider controls brightness. Start reads the device value through an Android handler and
 * moves the slider to it, and each later slider change is clamped and sent to the handler.
 */
using UI = UnityEngine.UI;
using UnityEngine;

public class BrightnessSlider : MonoBehaviour
{
    [SerializeField]
    private UI.Slider _slider = default;

    private float _brightness;

    private IBrightnessHandler _handler;

    /// <summary>
    /// Runs in the editor when inspector values change and forces a continuous 0–1 range to match
    /// normalized brightness.
    /// </summary>
    private void OnValidate()
    {
        if (_slider == null) return;
        _slider.wholeNumbers = false;
        _slider.minValue = 0.0f;
        _slider.maxValue = 1.0f;
    }

    private void OnEnable()
    {
        if (_slider != null)
        {
            _slider.onValueChanged.AddListener(UpdateBrightness);
        }
    }

    private void OnDisable()
    {
        if (_slider != null)
        {
            _slider.onValueChanged.RemoveListener(UpdateBrightness);
        }
    }

    private void Start()
    {
        _handler = new BrightnessHandlerAndroid();
        _brightness = _handler.GetBrightness();

        // If this changes the slider value, onValueChanged fires, because OnEnable has already
        // added the listener, so the reading is written back through the handler.
        MatchSliderToBrightness(_brightness);
    }

    private void OnDestroy()
    {
        _handler.CleanUp();
        _handler = null;
    }

    private void UpdateBrightness(float brightness)
    {
        _brightness = Mathf.Clamp01(brightness);
        _handler.SetBrightness(_brightness);
    }

    private void MatchSliderToBrightness(float brightness)
    {
        if (_slider == null) return;
        _slider.value = Mathf.Clamp01(brightness);
    }
}
