// Stand-in for the Android device's permission state and its permission dialog; not a Unity API. The app's own
// AndroidPermissionsManager works over it. Host.GrantedPermissions is the granted set; Host.GrantPermissions is
// what the simulated user answers when asked.
using System;

namespace UnityEngine
{
    public static class AndroidPermissionState
    {
        public static bool IsGranted(string permission)
        {
            return Host.GrantedPermissions.Contains(permission);
        }

        /// <summary>
        /// Shows the dialog; the user answers at the start of the next frame. Each permission already granted,
        /// or granted now, goes to <paramref name="granted"/> (and into Host.GrantedPermissions); each refused
        /// one to <paramref name="denied"/>.
        /// </summary>
        public static void Request(string[] permissions, Action<string> granted, Action<string> denied)
        {
            string[] asked = (string[])permissions.Clone();
            Host.RunOnMainThread(() =>
            {
                foreach (string permission in asked)
                {
                    if (IsGranted(permission) || Host.GrantPermissions)
                    {
                        Host.GrantedPermissions.Add(permission);
                        granted?.Invoke(permission);
                    }
                    else
                    {
                        denied?.Invoke(permission);
                    }
                }
            });
        }
    }
}
