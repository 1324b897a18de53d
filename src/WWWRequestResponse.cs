/// <summary>
/// The answer to a web request, handed to its success or error handler.
/// </summary>
public class WWWRequestResponse
{
    /// <summary>
    /// The response body as text.
    /// </summary>
    public string textData;
}
