/*
 * Turns pointer presses into single or double taps. A second press within _maxSpacing seconds of
 * the first raises OnDoubleTap. Otherwise Update raises OnSingleTap once that window ends. A
 * pending single tap is dropped if the touch moves past _dragThreshold or the linked swipe
 * detector reports a swipe.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DoubleTap : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private float _maxSpacing;

    [SerializeField]
    private float _dragThreshold;

    [SerializeField]
    private SwipeDetection _swipe;

    public event Action OnDoubleTap;
    public event Action OnSingleTap;

    private float _waitForTapTime;
    private bool _countSingleTap;
    private Vector2 _lastPos;

    private void OnEnable()
    {
        if(_swipe != null)
        {
            _swipe.OnSwipe.AddListener(OnSwipe);
        }
    }

    private void OnDisable()
    {
        if(_swipe != null)
        {
            _swipe.OnSwipe.RemoveListener(OnSwipe);
        }
    }

    private void OnSwipe(SwipeDirection arg0, Vector2 arg1)
    {
        if(_countSingleTap)
        {
            _countSingleTap = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Input.touchCount > 0)
        {
            _lastPos = Input.GetTouch(0).position;
        }

        // Example: with _maxSpacing at 0.3, a first press at t=1.0 sets the window to end at 1.3.
        // A press at 1.2 is a double tap; with no second press, Update fires the single tap just
        // after 1.3.
        if (Time.time < _waitForTapTime)
        {
            OnDoubleTap?.Invoke();
            _countSingleTap = false;
        }
        else
        {
            if(!_countSingleTap)
            {
                _waitForTapTime = Time.time + _maxSpacing;
            }

            _countSingleTap = true;
        }
    }

    /// <summary>
    /// Holds the last measured squared drag distance; it keeps its value on frames with no touch.
    /// </summary>
    float sqr;

    private void Update()
    {
        if(!_countSingleTap)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            sqr = (Input.GetTouch(0).position - _lastPos).sqrMagnitude;
        }

        // Squared distances are compared, so the threshold is squared as well.
        if (sqr >= _dragThreshold * _dragThreshold)
        {
            _countSingleTap = false;
        }

        if (Time.time > _waitForTapTime)
        {
            _countSingleTap = false;
            OnSingleTap?.Invoke();
        }
    }
}
