/*
 * Walks the camera permission screen through its states and checks the brightness controls.
 * OpenPermissions launches AppNavigation with set-up done, waits for the CameraPermissions scene,
 * then builds its check, view and three panels by hand. The permission test resets Host between
 * visits and covers four cases: already granted, first prompt granted, first prompt refused, and a
 * later grant made while the app is paused. The brightness test follows the window level through
 * the toggle, slider and buttons, then across a relaunch.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PermissionAndBrightnessTests : HostTest
{
    private const string CameraPermission = "android.permission.CAMERA";

    /// <summary>
    /// Holds the view's three panels and its prompt button so tests can assert which panel is
    /// shown.
    /// </summary>
    private sealed class PermissionScene
    {
        public GameObject Prompt;
        public GameObject Settings;
        public GameObject Granted;
        public Button PromptButton;
    }

    /// <summary>The app launched (set up done), and the CameraPermissions scene's check and view built once it is loaded.</summary>
    private static PermissionScene OpenPermissions()
    {
        PlayerPrefs.SetInt("HasSetUp", 1);
        new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);
        Assert.Equal("CameraPermissions", SceneManager.GetSceneAt(0).name);

        GameObject root = Inactive("Canvas");
        CameraPermissionsCheck check = Make<CameraPermissionsCheck>("Check", root.transform);
        CameraPermissionsView view = Make<CameraPermissionsView>("View", root.transform);
        // The panels start inactive under the view; only the view activates one.
        PermissionScene scene = new PermissionScene
        {
            Prompt = Inactive("Prompt", view.transform),
            Settings = Inactive("Settings", view.transform),
            Granted = Inactive("Granted", view.transform),
            PromptButton = Make<Button>("PromptButton", view.transform),
        };
        Set(view, "_cameraPermissionsCheck", check);
        Set(view, "_prompt", scene.Prompt);
        Set(view, "_settings", scene.Settings);
        Set(view, "_granted", scene.Granted);
        Set(view, "_promptButton", scene.PromptButton);
        root.SetActive(true);
        Host.Step();
        return scene;
    }

    private static void AssertPanels(PermissionScene scene, bool prompt, bool settings, bool granted)
    {
        Assert.Equal(new[] { prompt, settings, granted }, new[] { scene.Prompt.activeSelf, scene.Settings.activeSelf, scene.Granted.activeSelf });
    }

    [Fact]
    public void CameraPermissionPromptsAsksAndHandsOnToCameraOrSettings()
    {
        // With the permission already held, the granted panel shows and the app moves on to Camera
        // within 0.3 s.
        Host.GrantedPermissions.Add(CameraPermission);
        PermissionScene scene = OpenPermissions();
        AssertPanels(scene, false, false, true);
        Host.Run(0.3f);
        Assert.Equal("Camera", SceneManager.GetSceneAt(0).name);

        // First visit without the permission: the prompt; the user grants it.
        Host.Reset();
        scene = OpenPermissions();
        AssertPanels(scene, true, false, false);
        scene.PromptButton.onClick.Invoke();
        // A second click while the request is pending must not change the outcome.
        scene.PromptButton.onClick.Invoke();
        Host.Run(0.3f);
        Assert.Contains(CameraPermission, Host.GrantedPermissions);
        AssertPanels(scene, false, false, true);
        Assert.Equal("Camera", SceneManager.GetSceneAt(0).name);

        // Fresh install again; this time the user refuses.
        Host.Reset();
        // Deleting the first-check key makes the next visit behave like a fresh install and show
        // the prompt again.
        PlayerPrefs.DeleteKey("IsFirstCameraCheck");
        PlayerPrefs.Save();
        Host.GrantPermissions = false;
        scene = OpenPermissions();
        AssertPanels(scene, true, false, false);
        scene.PromptButton.onClick.Invoke();
        Host.Run(0.2f);
        // A refusal shows the settings panel and keeps the user in CameraPermissions.
        AssertPanels(scene, false, true, false);
        Assert.Equal("CameraPermissions", SceneManager.GetSceneAt(0).name);

        // A later visit goes straight to settings; granting it there and coming back rechecks.
        Host.Reset();
        // The first-check key is kept this time, so the visit opens straight on the settings
        // panel.
        scene = OpenPermissions();
        AssertPanels(scene, false, true, false);
        // Pausing and resuming mimics a trip to the system settings; the permission is granted
        // while paused and rechecked on resume.
        Host.Pause(true);
        Host.GrantedPermissions.Add(CameraPermission);
        Host.Pause(false);
        AssertPanels(scene, false, false, true);
        Host.Run(0.3f);
        Assert.Equal("Camera", SceneManager.GetSceneAt(0).name);
    }

    [Fact]
    public void PushNotificationsAreAuthorizedOnceTheirPermissionIsGranted()
    {
        Assert.False(NativePermissionChecks.IsRemotePushNotificationAuthorized());
        // The notification check depends only on POST_NOTIFICATIONS being among the granted
        // permissions.
        Host.GrantedPermissions.Add("android.permission.POST_NOTIFICATIONS");
        Assert.True(NativePermissionChecks.IsRemotePushNotificationAuthorized());
    }

    [Fact]
    public void BrightnessToggleSliderAndButtonsSetTheWindowBrightness()
    {
        // AppData values are static and outlive a test, so they are set before the components
        // start.
        AppData.OriginalBrightness = -1f;
        AppData.IsBrightnessOn = false;
        GameObject root = Inactive("Canvas");
        Toggle toggle = Make<Toggle>("Toggle", root.transform);
        BrightnessToggle brightnessToggle = Make<BrightnessToggle>("BrightnessToggle", root.transform);
        Set(brightnessToggle, "_toggle", toggle);
        Slider slider = Make<Slider>("Slider", root.transform);
        slider.minValue = 0f;
        slider.maxValue = 1f;
        Set(Make<BrightnessSlider>("BrightnessSlider", root.transform), "_slider", slider);
        Button full = Make<Button>("Full", root.transform);
        Button zero = Make<Button>("Zero", root.transform);
        BrightnessButton buttons = Make<BrightnessButton>("BrightnessButton", root.transform);
        Set(buttons, "_fullBrightnessButton", full);
        Set(buttons, "_zeroBrightnessButton", zero);
        root.SetActive(true);
        Host.Step();
        // The host's starting system brightness of 128 on a 0 to 255 scale gives 128/255, about
        // 0.502, for both the slider and the window.
        Assert.Equal(128f / 255f, slider.value, 4);
        Assert.Equal(128f / 255f, Host.WindowBrightness, 4);

        // Turning the toggle on forces full brightness and logs the state; turning it off restores
        // the 128/255 level read at start.
        toggle.isOn = true;
        Assert.Equal(1f, Host.WindowBrightness);
        Assert.Contains("Brightness_Adjustment state=On", FirebaseAnalytics.LoggedEvents);
        Assert.True(AppData.IsBrightnessOn);
        toggle.isOn = false;
        Assert.Equal(128f / 255f, Host.WindowBrightness, 4);
        Assert.Contains("Brightness_Adjustment state=Off", FirebaseAnalytics.LoggedEvents);

        // Once the slider has set 0.3, the buttons override it with 1 and then 0.
        slider.value = 0.3f;
        Assert.Equal(0.3f, Host.WindowBrightness, 4);
        full.onClick.Invoke();
        Assert.Equal(1f, Host.WindowBrightness);
        zero.onClick.Invoke();
        Assert.Equal(0f, Host.WindowBrightness);

        // On a later launch, the saved level and state win over what the system reads then.
        Object.DestroyImmediate(root);
        // The system now reads 255, but the saved on state wins: the toggle starts on at full
        // brightness, and turning it off returns to 128/255 rather than 255/255.
        Host.SystemBrightness = 255;
        AppData.IsBrightnessOn = true;
        root = Inactive("Canvas");
        toggle = Make<Toggle>("Toggle", root.transform);
        Set(Make<BrightnessToggle>("BrightnessToggle", root.transform), "_toggle", toggle);
        root.SetActive(true);
        Host.Step();
        Assert.True(toggle.isOn);
        Assert.Equal(1f, Host.WindowBrightness);
        toggle.isOn = false;
        Assert.Equal(128f / 255f, Host.WindowBrightness, 4);
    }
}
