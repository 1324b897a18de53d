/*
 * Abstract camera source that reports frame size, rotation, flips and upright width and height,
 * and can be switched on or off.
 */
using UnityEngine;

public abstract class DisplayCamera : MonoBehaviour
{
    public abstract int RotationAngle { get; }
    public abstract bool IsFlippedVertically { get; protected set; }
    public abstract bool IsFlippedHorizontally { get; protected set; }
    public abstract bool AreWidthAndHeightSwapped { get; }
    public abstract int FrameWidth { get; }
    public abstract int FrameHeight { get; }
    public abstract int UprigthFrameWidth { get; }
    public abstract int UprigthFrameHeight { get; }

    public abstract void Enable(bool value);
}
