/// <summary>
/// A component that records camera frames into an animated GIF.
/// </summary>
public interface IEncoder
{
    void StartCapture(GIFConfig config);

    /// <summary>
    /// Ends the capture before MaxFrames and writes what was captured so far.
    /// </summary>
    void EarlyStopCapture();
}
