/*
 * Follows the app's scene routing from launch. The first test sets host settings in environment
 * variables and calls Program.Main. It then checks the settings reach Host, that Main is the first
 * scene and that app_open is logged. A relaunch with set-up done checks the route to
 * CameraPermissions and the scenes loaded once the permission is granted. The second test checks
 * that the older ScreenController loads the same two scenes each time.
 */
using System.IO;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NavigationTests : HostTest
{
    [Fact]
    public void PlayerLaunchWithSettingsGoesToIntroThenPermissionsAndGrantedBringsCameraWithFeedsAndMirror()
    {
        // Environment variables are process-wide, so they are cleared in the finally block even if
        // launch fails.
        string[,] settings =
        {
            { "APP_SCREEN_SIZE", "720x1280" }, { "APP_CAMERAS", "frontwide,rear" }, { "APP_PERMISSION_ANSWER", "deny" },
            { "APP_SCREEN_BRIGHTNESS", "37" }, { "APP_HOST_MAP", "content.example=http://127.0.0.1:5080" },
        };
        for (int i = 0; i < settings.GetLength(0); i++)
        {
            System.Environment.SetEnvironmentVariable(settings[i, 0], settings[i, 1]);
        }
        try
        {
            Program.Main(new[] { "0.2" });
        }
        finally
        {
            for (int i = 0; i < settings.GetLength(0); i++)
            {
                System.Environment.SetEnvironmentVariable(settings[i, 0], null);
            }
        }
        // "deny" becomes GrantPermissions false, and "720x1280" is split into width and height.
        Assert.Equal(new object[] { 720, 1280, "frontwide,rear", false, 37, "content.example=http://127.0.0.1:5080" }, new object[] { Host.ScreenWidth, Host.ScreenHeight, Host.Cameras, Host.GrantPermissions, Host.SystemBrightness, Host.HostMap });
        Assert.Equal("Main", SceneManager.GetSceneAt(0).name);
        Assert.Contains("app_open", FirebaseAnalytics.LoggedEvents);

        Object.DestroyImmediate(AppNavigation.Instance.gameObject);
        // With set-up marked done, the relaunch skips the intro and goes to the permission check,
        // logging a returning-user event.
        PlayerPrefs.SetInt("HasSetUp", 1);
        PlayerPrefs.Save();
        Host.Reset();
        AppNavigation navigation = new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);
        Assert.Equal("CameraPermissions", SceneManager.GetSceneAt(0).name);
        Assert.Contains("Returning_User profile_complete=True", FirebaseAnalytics.LoggedEvents);

        navigation.LoadPermissionGranted();
        Host.Run(0.3f);
        // Granting loads Camera, Feeds and Mirror, in that order.
        Assert.Equal(new[] { "Camera", "Feeds", "Mirror" }, new[] { SceneManager.GetSceneAt(0).name, SceneManager.GetSceneAt(1).name, SceneManager.GetSceneAt(2).name });
    }

    [Fact]
    public void OlderScreenControllerOpensSetUpOnEveryCameraLoadWhileAskedTo()
    {
        PlayerPrefs.SetInt("HasSetUp", 1);
        PlayerPrefs.Save();
        ScreenController screens = new GameObject("ScreenController").AddComponent<ScreenController>();
        screens.LoadSetUp();
        // Two passes check that a repeated grant leaves exactly Camera and FaceAnalizer, with no
        // duplicates or extra scenes.
        for (int i = 0; i < 2; i++)
        {
            screens.LoadPermissionGranted();
            Host.Run(0.3f);
            Assert.Equal(new[] { "Camera", "FaceAnalizer" }, Enumerable.Range(0, SceneManager.sceneCount).Select(n => SceneManager.GetSceneAt(n).name));
        }
    }
}
