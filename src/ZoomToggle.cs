/*
 * Cycles the webcam preview through zoom levels on each button press, with a default level placed
 * first. The listener is added on enable and removed on disable. Each press moves to the next
 * index, wrapping around, and passes that value to WebcamPreview.ApplyZoom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoomToggle : MonoBehaviour
{
    [SerializeField] private WebcamPreview _webcam;
    [SerializeField] private Button _button; 

    [SerializeField] private List<float> _zoomValues;
    private int _zoomValueIndex = 0;

    [SerializeField] private float _defaultZoom = 1;

    private void OnEnable()
    {
        _button.onClick.AddListener(NextZoom);
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(NextZoom);
    }

    void Awake()
    {
        // The default is inserted once, so index 0, where the cycle starts, holds the default; for
        // example, values 1.5 and 2 become 1, 1.5 and 2.
        _zoomValues.Insert(0, _defaultZoom);
    }

    void NextZoom()
    {
        if(_webcam == null)
        {
            return;
        }

        // With three values, successive presses give indices 1, 2, 0, 1.
        _zoomValueIndex = (_zoomValueIndex + 1) % _zoomValues.Count;

        float zoom = _zoomValues[_zoomValueIndex];

        _webcam.ApplyZoom(zoom);
    }
}
