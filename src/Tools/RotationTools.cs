/// <summary>
/// Angle helpers.
/// </summary>
public static class RotationTools
{
    /// <summary>
    /// Brings any angle in degrees into 0..359, e.g. -90 gives 270 and 450 gives 90.
    /// </summary>
    public static int NormalizeAngle(int angle)
    {
        return ((angle % 360) + 360) % 360;
    }
}
