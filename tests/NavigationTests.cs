using System.IO;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NavigationTests : HostTest
{
    [Fact]
    public void LaunchGoesToIntroThenPermissionsAndGrantedBringsCameraWithFeedsAndMirror()
    {
        AppNavigation navigation = new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);
        Assert.Equal("Main", SceneManager.GetSceneAt(0).name);
        Assert.Contains("app_open", FirebaseAnalytics.LoggedEvents);

        Object.DestroyImmediate(navigation.gameObject);
        PlayerPrefs.SetInt("HasSetUp", 1);
        PlayerPrefs.Save();
        Host.Reset();
        navigation = new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);
        Assert.Equal("CameraPermissions", SceneManager.GetSceneAt(0).name);
        Assert.Contains("Returning_User profile_complete=True", FirebaseAnalytics.LoggedEvents);

        navigation.LoadPermissionGranted();
        Host.Run(0.3f);
        Assert.Equal(new[] { "Camera", "Feeds", "Mirror" }, new[] { SceneManager.GetSceneAt(0).name, SceneManager.GetSceneAt(1).name, SceneManager.GetSceneAt(2).name });
    }
}
