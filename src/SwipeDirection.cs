/// <summary>
/// Direction of a swipe; Deadzone when the movement was too short to count.
/// </summary>
public enum SwipeDirection
{
    Left,
    Right,
    Up,
    Down,
    Deadzone
}
