/// <summary>
/// Settings of one GIF capture. A struct, so GIFOptionsSetter can fill a field it never assigns.
/// </summary>
public struct GIFConfig
{
    /// <summary>
    /// Loop count written to the GIF: 0 loops forever.
    /// </summary>
    public int Repeat;
    public int Quality;
    /// <summary>
    /// Seconds between two captured frames.
    /// </summary>
    public float FrameSpacingSeconds;
    public int FrameDelayMilliseconds;
    /// <summary>
    /// Divides the captured frame size: 1 keeps it, 2 halves it.
    /// </summary>
    public int Downscale;
    public int MaxFrames;
}
