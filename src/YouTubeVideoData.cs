/// <summary>
/// Video info wrapped as { "data": [...] }: one entry per stream, each with its URL.
/// </summary>
public class YouTubeVideoData
{
    public Entry[] data;

    public class Entry
    {
        public string url;
    }
}
