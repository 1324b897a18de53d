/// <summary>
/// Answers camera and notification permission queries through AndroidPermissionsManager. Camera
/// requests finish asynchronously, so callers start one with RequestCameraAccess and then poll
/// HasRequestCameraAccessFinished until the shared flag turns true.
/// </summary>
public static class NativePermissionChecks
{
    private const string PERMISSION_CAMERA = "android.permission.CAMERA";
    private const string PERMISSION_POST_NOTIFICATIONS = "android.permission.POST_NOTIFICATIONS";

    private static bool _cameraPermissionRequestFinished = false;

    public static void RequestCameraAccess()
    {
        // Reset first so that a poll cannot see the result of an earlier request; either callback
        // sets the flag, whether the permission was granted or denied.
        _cameraPermissionRequestFinished = false;

        AndroidPermissionsManager.RequestPermission(new string[] { PERMISSION_CAMERA }, new AndroidPermissionCallback(grantedPermission =>
        {
            _cameraPermissionRequestFinished = true;
            return;
        }, deniedPermission =>
        {
            _cameraPermissionRequestFinished = true;
            return;
        }));
    }

    public static bool HasRequestCameraAccessFinished()
    {
        return _cameraPermissionRequestFinished;
    }

    public static CameraAuthorizationStatus GetCameraAuthorizationStatus()
    {
        // Anything other than granted, including a permission never asked for, is reported as
        // Denied.
        if (AndroidPermissionsManager.IsPermissionGranted(PERMISSION_CAMERA))
        {
            return CameraAuthorizationStatus.Authorized;
        }
        return CameraAuthorizationStatus.Denied;
    }

    public static bool IsRemotePushNotificationAuthorized()
    {
        return AndroidPermissionsManager.IsPermissionGranted(PERMISSION_POST_NOTIFICATIONS);
    }

    /// <summary>
    /// Both settings methods only log on this platform; GetSettingsUrl then returns an empty
    /// string.
    /// </summary>
    public static void OpenSettingsMenu()
    {
        UnityEngine.Debug.Log("[NativePermissionChecks] OpenSettingsMenu not available on Android.");
    }

    public static string GetSettingsUrl()
    {
        UnityEngine.Debug.Log("[NativePermissionChecks] GetSettingsUrl always returns empty string on Android.");
        return string.Empty;
    }
}
