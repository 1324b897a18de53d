/*
 * Turns a UI drag into a single swipe event. OnBeginDrag resets the accumulated delta, and OnDrag
 * adds each movement to it. OnEndDrag picks the dominant axis and its sign, or Deadzone for tiny
 * moves, then invokes OnSwipe with the direction and the total delta.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;
using System;

/// <summary>
/// A concrete subclass of the generic UnityEvent, so Unity can serialize it and show it in the
/// inspector.
/// </summary>
public class SwipeEvent : UnityEvent<SwipeDirection, Vector2>
{
}

public class SwipeDetection : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private GameObject _selectedObject;
    private bool _isTouching;
    private Vector2 _lastTouchPosition;
    private Vector2 _deltaTouchPosition;

    [SerializeField]
    private Vector2 _touchDeadZone = new Vector2 (0.1f, 0.1f);

    public SwipeEvent OnSwipe = new SwipeEvent ();

    private void 
    OnDestroy ()
    {
        // Nulling the event means a late OnEndDrag call invokes nothing, because of the ?. check.
        OnSwipe = null;
    }

    public void 
    OnBeginDrag (PointerEventData eventData)
    {
        _isTouching = true;
        _lastTouchPosition = eventData.position;
        _deltaTouchPosition = Vector2.zero;
       
    }

    public void 
    OnEndDrag (PointerEventData eventData)
    {
        _isTouching = false;
        SwipeDirection direction;
        // For example, a delta of (-80, 30) has |x| > |y|, so it is Left. When |x| equals |y|, the
        // vertical axis wins.
        if (Math.Abs (_deltaTouchPosition.x) > Math.Abs (_deltaTouchPosition.y))
        {
            direction = (_deltaTouchPosition.x < 0f) ? SwipeDirection.Left : SwipeDirection.Right;
        }
        else
        {
            direction = (_deltaTouchPosition.y < 0f) ? SwipeDirection.Down : SwipeDirection.Up;
        }
        
        // The dead zone check runs last, so it overrides any direction picked above.
        if (Math.Abs (_deltaTouchPosition.x) < _touchDeadZone.x && Math.Abs (_deltaTouchPosition.y) < _touchDeadZone.y)
        {
            direction = SwipeDirection.Deadzone;
        }

        OnSwipe?.Invoke (direction, _deltaTouchPosition);
    }

    public void 
    OnDrag (PointerEventData eventData)
    {
        if (_isTouching)
        {
            Vector2 dt = eventData.position;
            if (Mathf.Abs (dt.x) > _touchDeadZone.x || Mathf.Abs (dt.y) > _touchDeadZone.y)
            {
                // Each accepted move adds the step since the last position, so the total equals
                // the last position minus the start.
                _deltaTouchPosition += dt - _lastTouchPosition;
                _lastTouchPosition = dt;
            }
        }
    }
}
