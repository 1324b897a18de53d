/*
 * Two optional buttons push screen brightness to either extreme. Full sets 1 and zero sets 0, and
 * each value goes through UpdateBrightness to an Android brightness handler. That handler is
 * created in Start and released in OnDestroy.
 */
using UI = UnityEngine.UI;
using UnityEngine;

public class BrightnessButton : MonoBehaviour
{
    [SerializeField]
    private UI.Button _fullBrightnessButton = default;
    [SerializeField]
    private UI.Button _zeroBrightnessButton = default;

    private float _brightness;

    private IBrightnessHandler _handler;

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so a disabled object never reacts to
    /// clicks; a button left unassigned is simply skipped.
    /// </summary>
    private void OnEnable()
    {
        if (_fullBrightnessButton != null)
        {
            _fullBrightnessButton.onClick.AddListener(SetFullBrightness);
        }

        if (_zeroBrightnessButton != null)
        {
            _zeroBrightnessButton.onClick.AddListener(SetZeroBrightness);
        }
    }

    private void OnDisable()
    {
        if (_fullBrightnessButton != null)
        {
            _fullBrightnessButton.onClick.RemoveListener(SetFullBrightness);
        }

        if (_zeroBrightnessButton != null)
        {
            _zeroBrightnessButton.onClick.RemoveListener(SetZeroBrightness);
        }
    }

    private void Start()
    {
        _handler = new BrightnessHandlerAndroid();
        _brightness = _handler.GetBrightness();
    }

    private void OnDestroy()
    {
        _handler.CleanUp();
        _handler = null;
    }

    private void SetFullBrightness()
    {
        UpdateBrightness(1.0f);
    }
    private void SetZeroBrightness()
    {
        UpdateBrightness(0.0f);
    }

    /// <summary>
    /// Clamps to 0–1 before passing the value on, so _brightness always matches what the handler
    /// was given.
    /// </summary>
    private void UpdateBrightness(float brightness)
    {
        _brightness = Mathf.Clamp01(brightness);
        _handler.SetBrightness(_brightness);
    }
}
