/// <summary>
/// What RequestBase.Send asks for: the HTTP method and the full URL with its query.
/// </summary>
public class WWWRequestInfo
{
    public enum MethodType
    {
        GET,
    }

    public MethodType Method;
    public string Url;

    public WWWRequestInfo(MethodType method, string url)
    {
        Method = method;
        Url = url;
    }
}
