/*
 * Toggles the camera between a default and a zoomed level on each double tap.
 */
using UnityEngine;

public class Zoom : MonoBehaviour
{
    [SerializeField]
    private FrontCamera     _camera;
    [SerializeField]
    private DoubleTap       _doubleTap;
    [SerializeField]
    private float           _defaultZoom = 1.0f;
    [SerializeField]
    private float           _zoomValue = 1.5f;
    
    private bool _isZoomed;

    private void OnEnable()
    {
        _doubleTap.OnDoubleTap += Toggle;
    }

    private void OnDisable()
    {
        _doubleTap.OnDoubleTap -= Toggle;
    }

    public void Toggle()
    {
        // The flag starts false, so the first double tap applies _zoomValue.
        _isZoomed = !_isZoomed;
        float zoom = (_isZoomed) ? _zoomValue : _defaultZoom;
        _camera.ApplyZoom(zoom);
    }
}
