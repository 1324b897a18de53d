/*
 * Connects a slider to FrontCamera zoom over a range of 1 to the camera's MaxZoom. It also places
 * the slider on the left or right edge according to a stored preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomSlider : MonoBehaviour
{
    [SerializeField]
    private FrontCamera _camera;
    [SerializeField]
    private Slider      _slider;
    [SerializeField]
    private Vector2     _rightAnchoredPosition;
    [SerializeField]
    private Vector2     _leftAnchoredPosition;

    private void OnEnable()
    {
        _slider.onValueChanged.AddListener(OnZoomChanged);
    }

    private void OnDisable()
    {
        _slider.onValueChanged.RemoveListener(OnZoomChanged);
    }

    // Lifecycle

    private void Start()
    {
        // The inspector reference is optional and falls back to the singleton. If both are
        // missing, the range and the side are never set.
        if (_camera == null)
        {
            _camera = FrontCamera.Instance;
        }
        if (_camera == null)
        {
            return;
        }
        _slider.minValue = 1.0f;
        _slider.maxValue = _camera.MaxZoom;
        UpdateSliderView();
    }

    // public

    public void UpdateSliderView()
    {
        // A value of 0, which is also the default when the key is unset, places the slider on the
        // left. Any other value places it on the right.
        int isLeftHanded = UnityEngine.PlayerPrefs.GetInt("slideOrientation", defaultValue: 0);
        if (isLeftHanded == 0)
        {
            SwapLeft();
        }
        else
        {
            SwapRight();
        }
    }

    [ContextMenu("Swap Left")]
    public void SwapLeft()
    {
        RectTransform rt = transform as RectTransform;
        rt.SetFromAlignment(SpriteAlignment.MiddleLeft, _leftAnchoredPosition);
    }

    [ContextMenu("Swap Right")]
    public void SwapRight()
    {
        RectTransform rt = transform as RectTransform;
        rt.SetFromAlignment(SpriteAlignment.MiddleRight, _rightAnchoredPosition);
    }

    // private

    private void OnZoomChanged(float value)
    {
        // The camera is looked up again here in case Start ran before the singleton existed.
        if (_camera == null)
        {
            _camera = FrontCamera.Instance;
        }
        if (_camera == null)
        {
            return;
        }
        _camera.ApplyZoom(value);
    }

    public void NotifyZoomChange()
    {
        // normalizedValue runs from 0 to 1 and is reported as a truncated percentage, for example
        // 0.456 becomes 45.
        AnalyticsWrapper.ReportZoomChanged( (int)( _slider.normalizedValue * 100 ) );
    }
}
