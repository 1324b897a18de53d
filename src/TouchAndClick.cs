using UnityEngine;

/// <summary>
/// Reads the pointer every frame and reports drags and pinches in screen pixels. One pointer, the
/// mouse or a single touch, drags; two touches pinch. The instance is made on first use if the
/// scene holds none.
/// </summary>
public class TouchAndClick : MonoBehaviour
{
    private static TouchAndClick _instance;

    /// <summary>
    /// A single pointer went down, or a pinch turned into a single touch.
    /// </summary>
    public System.Action<Vector2> OnDragStart;
    /// <summary>
    /// The single pointer is held, each frame after its start.
    /// </summary>
    public System.Action<Vector2> OnDrag;
    /// <summary>
    /// Each frame of a pinch: the distance between the touches as a multiple of the last frame's,
    /// the degrees the line between them turned counter-clockwise, and its middle.
    /// </summary>
    public System.Action<float, float, Vector2> OnPinchMoves;

    private int _lastPointerCount;
    private float _lastPinchDistance;
    private float _lastPinchAngle;

    public static TouchAndClick Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject inputObject = new GameObject("TouchAndClick");
                DontDestroyOnLoad(inputObject);
                _instance = inputObject.AddComponent<TouchAndClick>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void Update()
    {
        Touch[] touches = Input.touches;
        if (touches.Length >= 2)
        {
            UpdatePinch(touches[0].position, touches[1].position);
            _lastPointerCount = 2;
        }
        else if (touches.Length == 1 || Input.GetMouseButton(0))
        {
            Vector2 position = touches.Length == 1 ? touches[0].position : (Vector2)Input.mousePosition;
            if (_lastPointerCount != 1)
            {
                if (OnDragStart != null)
                {
                    OnDragStart(position);
                }
            }
            else if (OnDrag != null)
            {
                OnDrag(position);
            }
            _lastPointerCount = 1;
        }
        else
        {
            _lastPointerCount = 0;
        }
    }

    private void UpdatePinch(Vector2 first, Vector2 second)
    {
        Vector2 line = second - first;
        float distance = Vector2.Distance(first, second);
        float angle = (float)(System.Math.Atan2(line.y, line.x) * 180.0 / System.Math.PI);
        if (_lastPointerCount == 2 && _lastPinchDistance > 0f && OnPinchMoves != null)
        {
            // The turn is taken the short way round, e.g. from 170 to -170 degrees is 20.
            float turned = (float)System.Math.IEEERemainder(angle - _lastPinchAngle, 360.0);
            OnPinchMoves(distance / _lastPinchDistance, turned, (first + second) * 0.5f);
        }
        _lastPinchDistance = distance;
        _lastPinchAngle = angle;
    }
}
