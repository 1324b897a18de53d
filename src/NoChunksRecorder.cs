/// <summary>
/// Recording without chunks: when the frame budget is exceeded, earlier frames are thinned out.
/// </summary>
public static class NoChunksRecorder
{
    /// <summary>
    /// True for the frames thinned out: of every skipCount + 1 frames only the first is kept,
    /// e.g. skipCount 2 keeps ids 0, 3, 6 and deletes the rest. skipCount 0 deletes none.
    /// </summary>
    public static bool FrameMatchesDelete(int id, int skipCount)
    {
        return id % (skipCount + 1) != 0;
    }
}
