/// <summary>
/// One content entry. Only the media types "video" and "image" become feed items.
/// </summary>
public class Datum
{
    public int id;
    public string mediaType;
    public string thumbnail;
    public string media;
    public string title;
}
