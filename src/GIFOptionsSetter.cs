/*
 * Lets the user pick GIF capture settings with four sliders and then start or stop capture on an
 * IEncoder found on a configured GameObject. Each slider position is an index into its options
 * list. Any slider change rebuilds the whole config from all four sliders and shows it in a text
 * field. Awake resolves the encoder before OnEnable wires the buttons. Record hands the current
 * config to the encoder.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GIFOptionsSetter : MonoBehaviour
{
    [Header("Encoder")]
    public GameObject _encoderObject;
    [Header("UI")]
    public Slider _spacing;
    public Slider _delay;
    public Slider _downscale;
    public Slider _maxFrames;
    public Button _start;
    public Button _earlyStop;
    public TextMeshProUGUI _display;

    [Header("Config")]
    public List<float> _spacingOptions = new List<float>() { 0.25f, 0.5f, 1,2,7.5f};
    public List<int> _delayOptions = new List<int>() { 10, 24, 30 };
    public List<int> _downscaleOptions = new List<int>() { 1,2 };
    public List<int> _framesOptions = new List<int>() { 30, 40, 100 }; 
    IEncoder _encoder;
    GIFConfig _config;

    private void OnEnable()
    {
        _start.onClick.AddListener(Record);
        _earlyStop.onClick.AddListener(Stop);
        SetSlider(ref _spacing, _spacingOptions.Count, UpdateValues, "Capture every x Frame(s)");
        SetSlider(ref _delay, _delayOptions.Count, UpdateValues, "Play frames at x FPS");
        SetSlider(ref _downscale, _downscaleOptions.Count, UpdateValues, "Downcale (1 don't, 2 half the size)");
        SetSlider(ref _maxFrames, _framesOptions.Count, UpdateValues, "Max Frames");
        // Fills the config and display from the sliders' current positions before the user moves
        // any slider.
        UpdateValues(0);
    }

    private void OnDisable()
    {
        _start.onClick.RemoveListener(Record);
        _earlyStop.onClick.RemoveListener(Stop);
        UnsetSlider(ref _spacing, UpdateValues);
        UnsetSlider(ref _delay, UpdateValues);
        UnsetSlider(ref _downscale, UpdateValues);
        UnsetSlider(ref _maxFrames, UpdateValues);
    }

    void Awake()
    {
        _encoder = _encoderObject.GetComponent<IEncoder>();
    }


    void Record()
    {
        _encoder.StartCapture(_config);
    }

    void Stop()
    {
        _encoder.EarlyStopCapture();
    }

    /// <summary>
    /// The argument is ignored and all four sliders are read each time. Repeat and Quality are
    /// fixed rather than user-chosen.
    /// </summary>
    void UpdateValues(float arg0)
    {
        _config.Repeat = 0;
        _config.Quality = 10;
        _config.FrameSpacingSeconds = _spacingOptions[(int)_spacing.value];
        _config.FrameDelayMilliseconds = _delayOptions[(int)_delay.value];
        _config.Downscale = _downscaleOptions[(int)_downscale.value];
        _config.MaxFrames = _framesOptions[(int)_maxFrames.value];
        // The "FPS" line shows the chosen FrameDelayMilliseconds option.
        _display.SetText(string.Format("Spacing : {0}\nFPS: {1}\nDownscale: {2}\nMax Frames: {3}", _config.FrameSpacingSeconds, _config.FrameDelayMilliseconds,_config.Downscale,_config.MaxFrames));
    }

    void SetSlider(ref Slider slider, int valueOptions, UnityEngine.Events.UnityAction<float> callback, string label)
    {
        slider.wholeNumbers = true;
        // With whole numbers and a maximum of count minus one, each value indexes its list; five
        // spacing options give positions 0 to 4, mapping to 0.25 through 7.5.
        slider.maxValue = (float)valueOptions - 1;
        slider.onValueChanged.AddListener(callback);
        // The label goes to the first TextMeshProUGUI found on the slider or its children.
        slider.gameObject.GetComponentInChildren<TextMeshProUGUI>().SetText(label);
    }
    void UnsetSlider(ref Slider slider, UnityEngine.Events.UnityAction<float> callback)
    {
        slider.onValueChanged.RemoveListener(callback);
    }
}
