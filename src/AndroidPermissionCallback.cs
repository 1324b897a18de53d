/// <summary>
/// The handlers of one permission request: each is called with the permission's name once the
/// user answers.
/// </summary>
public class AndroidPermissionCallback
{
    private readonly System.Action<string> _onGranted;
    private readonly System.Action<string> _onDenied;

    public AndroidPermissionCallback(System.Action<string> onGranted, System.Action<string> onDenied)
    {
        _onGranted = onGranted;
        _onDenied = onDenied;
    }

    public void OnPermissionGranted(string permissionName)
    {
        if (_onGranted != null)
        {
            _onGranted(permissionName);
        }
    }

    public void OnPermissionDenied(string permissionName)
    {
        if (_onDenied != null)
        {
            _onDenied(permissionName);
        }
    }
}
