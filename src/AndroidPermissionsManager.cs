using UnityEngine;

/// <summary>
/// Reads and requests Android runtime permissions, such as "android.permission.CAMERA".
/// </summary>
public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName)
    {
        return AndroidPermissionState.IsGranted(permissionName);
    }

    /// <summary>
    /// Shows the system prompt; the callback hears the answer for each permission on a later frame.
    /// </summary>
    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        AndroidPermissionState.Request(permissionNames, callback.OnPermissionGranted, callback.OnPermissionDenied);
    }
}
