/// <summary>
/// The camera modes in swipe order. MirrorController steps through them by adding to the int
/// value, so the values must stay 0, 1 and 2.
/// </summary>
public enum AppMode
{
    Selfie = 0,
    Mirror = 1,
    Timelapse = 2
}
