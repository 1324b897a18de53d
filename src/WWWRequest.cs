/// <summary>
/// A web request slot that FaceAnalizer and VideoPlayerController hold; nothing is sent through it.
/// </summary>
[System.Serializable]
public class WWWRequest
{
}
