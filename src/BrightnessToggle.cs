/*
 * A toggle switches brightness between full and a remembered original. Start keeps the first
 * original seen in AppData across instances and restores the saved on/off state. Each change is
 * reported to analytics, applied, and saved back to AppData.
 */
using UI = UnityEngine.UI;
using UnityEngine;

public class BrightnessToggle : MonoBehaviour
{
    [SerializeField]
    private UI.Toggle _toggle = default;

    private float _brightness;

    private IBrightnessHandler _handler;

    /// <summary>
    /// -1 marks that Start has not run yet; ToggleBrightness ignores changes until Start replaces
    /// it.
    /// </summary>
    private float _originalBrightness = -1.0f;

    private void OnEnable()
    {
        if (_toggle != null)
        {
            _toggle.onValueChanged.AddListener(ToggleBrightness);
        }
    }

    private void OnDisable()
    {
        if (_toggle != null)
        {
            _toggle.onValueChanged.RemoveListener(ToggleBrightness);
        }
    }

    private void Start()
    {
        _handler = new BrightnessHandlerAndroid();
        _brightness = _handler.GetBrightness();

        // Only a stored value above 0 is kept: with 0.4 stored and a current reading of 1.0, the
        // original stays 0.4.
        _originalBrightness = AppData.OriginalBrightness > 0.0f
            ? AppData.OriginalBrightness
            : _brightness;

        AppData.OriginalBrightness = _originalBrightness;

        // Must follow the assignment above, because setting isOn fires ToggleBrightness when the
        // value changes, and that call would return early while the original was still -1.
        _toggle.isOn = AppData.IsBrightnessOn;
    }

    private void OnDestroy()
    {
        _handler.CleanUp();
        _handler = null;
    }

    private void ToggleBrightness(bool full)
    {
        if (_originalBrightness < 0.0f)
        {
            return;
        }

        AnalyticsWrapper.ReportBrightnessAdjustment(full);

        if (full)
        {
            SetFullBrightness();
        }
        else
        {
            SetOriginalBrightness();
        }

        AppData.IsBrightnessOn = full;
    }

    private void SetFullBrightness()
    {
        UpdateBrightness(1.0f);
    }

    private void SetOriginalBrightness()
    {
        UpdateBrightness(_originalBrightness);
    }

    private void UpdateBrightness(float brightness)
    {
        _brightness = Mathf.Clamp01(brightness);
        _handler.SetBrightness(_brightness);
    }
}
