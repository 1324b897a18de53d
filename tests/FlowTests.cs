/*
 * Drives the app's scene flow end to end through the test host. Each test builds the UI components
 * it needs on inactive GameObjects, fills their private serialized fields by name with Set,
 * activates them, then moves the host on with Host.Run or Host.Step. It then checks the loaded
 * scene list, saved PlayerPrefs keys, logged analytics events and the host log. Navigation creates
 * the AppNavigation object that every flow goes through, and OpenCameraWithSettings builds on it
 * to reach the Settings scene stacked on Camera, Feeds and Mirror. Fields are set before
 * SetActive(true) so they are in place when Unity runs the component's startup callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests : HostTest
{
    /// <summary>
    /// Returns the names of the open scenes in SceneManager index order, so assertions check both
    /// which scenes are loaded and their order, for example Camera before FaceAnalizer.
    /// </summary>
    private static string[] Scenes()
    {
        return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
    }

    /// <summary>
    /// Adds AppNavigation to a fresh GameObject and runs the host for 0.2 so its startup has
    /// happened before the test acts. Later steps reach the same object both through this return
    /// value and through AppNavigation.Instance.
    /// </summary>
    private static AppNavigation Navigation()
    {
        AppNavigation navigation = new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);
        return navigation;
    }

    /// <summary>
    /// Fills the FrontCamera's image, fitter and resolution while it is inactive, then activates
    /// it. Tests later read its private _isCameraActive flag to see whether opening or closing
    /// Settings paused or resumed it.
    /// </summary>
    private static FrontCamera Camera()
    {
        FrontCamera camera = Inactive("FrontCamera").AddComponent<FrontCamera>();
        Set(camera, "_image", camera.gameObject.AddComponent<RawImage>());
        Set(camera, "_imageFitter", camera.gameObject.AddComponent<AspectRatioFitter>());
        Set(camera, "_resolution", CameraResoltution.VGA);
        camera.gameObject.SetActive(true);
        return camera;
    }

    /// <summary>
    /// Fails the test if any host log line starts with Exception. Errors that are logged inside
    /// callbacks rather than thrown into the test therefore still fail the flow.
    /// </summary>
    private static void AssertNoExceptions()
    {
        Assert.DoesNotContain(Host.LogLines, line => line.StartsWith("Exception"));
    }

    /// <summary>
    /// Builds a SetUpView with both buttons wired. It returns the skip button only for the exact
    /// string skip; any other value, such as setup, gets the set-up button.
    /// </summary>
    private static Button SetUpView(string press)
    {
        GameObject root = Inactive("SetUp");
        SetUpView view = root.AddComponent<SetUpView>();
        Button setUp = Make<Button>("SetUpButton", root.transform);
        Button skip = Make<Button>("SkipButton", root.transform);
        Set(view, "_setUpBtn", setUp);
        Set(view, "_skipBtn", skip);
        root.SetActive(true);
        return press == "skip" ? skip : setUp;
    }

    [Fact]
    public void SkipGoesToPermissionsAsAbandonedScanAndSetUpMakesTheCameraOpenTheFaceScan()
    {
        // Navigation must exist before either button is pressed, because the presses act through
        // it.
        Navigation();
        SetUpView("skip").onClick.Invoke();
        Host.Run(0.2f);
        Assert.Equal(new[] { "CameraPermissions" }, Scenes());
        Assert.Contains("Face_Scan state=Abandoned", FirebaseAnalytics.LoggedEvents);

        // The set-up choice also stops on CameraPermissions. Only LoadPermissionGranted moves on,
        // and the choice made here decides what it opens: Camera plus FaceAnalizer here, and
        // Camera, Feeds and Mirror after the later skip.
        SetUpView("setup").onClick.Invoke();
        Host.Run(0.2f);
        Assert.Equal(new[] { "CameraPermissions" }, Scenes());
        AppNavigation.Instance.LoadPermissionGranted();
        Host.Run(0.3f);
        Assert.Equal(new[] { "Camera", "FaceAnalizer" }, Scenes());

        // OnboardingStartController is expected to hide a FaceCanvasImage that exists when it
        // first steps. The second controller is made after that image is destroyed, to check it
        // copes with no face image without logging an exception.
        FaceCanvasImage face = Make<FaceCanvasImage>("Face");
        Make<OnboardingStartController>("OnBoardingStart");
        Host.Step();
        Assert.False(face.gameObject.activeSelf);
        Object.DestroyImmediate(face.gameObject);
        Make<OnboardingStartController>("OnBoardingStart");
        Host.Step();
        AssertNoExceptions();

        // A second skip after the set-up path replaces the earlier choice, so the next permission
        // grant opens the feed scenes instead of the face scan.
        SetUpView("skip").onClick.Invoke();
        Host.Run(0.2f);
        AppNavigation.Instance.LoadPermissionGranted();
        Host.Run(0.3f);
        Assert.Equal(new[] { "Camera", "Feeds", "Mirror" }, Scenes());
    }

    /// <summary>
    /// Builds an eye-colour selector with four options and appends their check objects to checks in
    /// option order. GetComponentsInChildren&lt;Button&gt;() lists the options in that same order
    /// (indices 0 to 3) before Confirm (index 4), so button i matches checks[i]. sceneToOpen names
    /// the scene that Confirm opens when edit mode is off. One Host.Step lets the selector read the
    /// saved answer.
    /// </summary>
    private SelectorController Selector(string scene, List<GameObject> checks)
    {
        GameObject root = Inactive("Selector");
        SelectorController selector = root.AddComponent<SelectorController>();
        selector.CurrentType = SelectorController.Type.EyeColor;
        for (int i = 0; i < 4; i++)
        {
            SelectButton option = Make<SelectButton>("Option" + i, root.transform);
            option.gameObject.AddComponent<Button>();
            option.checkGameObject = new GameObject("Check" + i, typeof(RectTransform));
            checks.Add(option.checkGameObject);
        }
        Button confirm = Make<Button>("Confirm", root.transform);
        confirm.gameObject.AddComponent<UITransitionAnimation>().OutroAnimation = 1;
        selector.ConfirmButton = confirm.gameObject;
        UITransitionAnimation screen = root.AddComponent<UITransitionAnimation>();
        screen.OutroAnimation = 1;
        Set(selector, "_uiTransitionAnimation", screen);
        Set(selector, "sceneToOpen", scene);
        root.SetActive(true);
        Host.Step();
        return selector;
    }

    [Fact]
    public void SelectorMarksTheSavedAnswerSavesANewPickAndConfirmOpensTheNextOrTheDetailsScene()
    {
        AppNavigation navigation = Navigation();
        // A saved eye_color of 2 should mark the third option only and leave the others off.
        PlayerPrefs.SetInt("eye_color", 2);
        List<GameObject> checks = new List<GameObject>();
        SelectorController selector = Selector("EyeShape", checks);
        Assert.Equal(new[] { false, false, true, false }, checks.Select(c => c.activeSelf));
        Assert.False(selector.ConfirmButton.activeSelf);
        // The confirm button starts hidden and is expected to appear within 1.6 of host time.
        Host.Run(1.6f);
        Assert.True(selector.ConfirmButton.activeSelf);

        // Picking option 1 is expected to move the check at once and store 1 in both
        // AppData.EyeColor and the eye_color key.
        selector.GetComponentsInChildren<Button>()[1].onClick.Invoke();
        Assert.Equal(new[] { false, true, false, false }, checks.Select(c => c.activeSelf));
        Assert.Equal(1, AppData.EyeColor);
        Assert.Equal(1, PlayerPrefs.GetInt("eye_color"));

        // With EditActive on, confirming goes to ConfirmDetails instead of sceneToOpen, and the
        // confirm is expected to clear the flag.
        ConfirmController.EditActive = true;
        selector.ConfirmButton.GetComponent<Button>().onClick.Invoke();
        Host.Run(0.2f);
        Assert.False(ConfirmController.EditActive);
        Assert.Contains("ConfirmDetails", Scenes());

        // Selector appends to the list it is given, so the old four checks are cleared first;
        // otherwise the new selector's checks would start at index 4.
        checks.Clear();
        selector = Selector("EyeShape", checks);
        Assert.Equal(new[] { false, true, false, false }, checks.Select(c => c.activeSelf));
        int closes = 0;
        // Counts close requests so the test can check that confirming asks exactly once to close
        // the current scene.
        navigation.OnCloseSceneRequested += () => closes++;
        selector.GetComponentsInChildren<Button>()[3].onClick.Invoke();
        selector.ConfirmButton.GetComponent<Button>().onClick.Invoke();
        Host.Run(1.3f);
        Assert.Equal(1, closes);
        Assert.Contains("EyeShape", Scenes());
        Assert.DoesNotContain("ConfirmDetails", Scenes());
        AssertNoExceptions();
    }

    /// <summary>
    /// Header text fields are expected to be copied from step and description during the single
    /// Host.Step after activation.
    /// </summary>
    [Fact]
    public void ChangeScreenButtonOpensItsSceneOnceAndTheHeaderShowsItsStep()
    {
        AppNavigation navigation = Navigation();
        navigation.OpenScene("Intro");
        int closes = 0;
        navigation.OnCloseSceneRequested += () => closes++;
        GameObject root = Inactive("Next");
        ButtonChangeScreen change = root.AddComponent<ButtonChangeScreen>();
        Button button = root.AddComponent<Button>();
        // _delayTime of 0.5 holds the scene change back. Both clicks land inside that delay, and
        // Host.Run(0.8f) passes it.
        Set(change, "_sceneToLoad", "SkinTone");
        Set(change, "_delayTime", 0.5f);
        HeaderView header = Make<HeaderView>("Header", root.transform);
        header.gameObject.AddComponent<UITransitionAnimation>().OutroAnimation = 1;
        Set(header, "_stepNumText", Make<TextMeshProUGUI>("Step", root.transform));
        Set(header, "_stepDescriptionText", Make<TextMeshProUGUI>("Description", root.transform));
        header.step = "1/4";
        header.description = "Skin tone";
        root.SetActive(true);
        Host.Step();
        Assert.Equal("1/4", Get<TextMeshProUGUI>(header, "_stepNumText").text);
        Assert.Equal("Skin tone", Get<TextMeshProUGUI>(header, "_stepDescriptionText").text);

        button.onClick.Invoke();
        button.onClick.Invoke();
        Host.Run(0.8f);
        // Two clicks must still give one close request and a single SkinTone load.
        Assert.Equal(1, closes);
        Assert.Equal(new[] { "Main", "SkinTone" }, Scenes());
        AssertNoExceptions();
    }

    /// <summary>
    /// Builds SettingsController with white as the selected colour and black as the unselected one,
    /// and an outro of type 8 lasting 0.3. The ZoomSlider gets anchored positions 40 for the left
    /// side and -40 for the right. The slider is returned through out so tests can read its
    /// RectTransform.
    /// </summary>
    private SettingsController Settings(out ZoomSlider zoom)
    {
        GameObject root = Inactive("Settings");
        SettingsController settings = root.AddComponent<SettingsController>();
        Set(settings, "_fadeGroup", root.AddComponent<CanvasGroup>());
        Set(settings, "_leftButtonImage", Make<Image>("Left", root.transform));
        Set(settings, "_rightButtonImage", Make<Image>("Right", root.transform));
        Set(settings, "_buttonSelectedColor", Color.white);
        Set(settings, "_buttonUnSelectedColor", Color.black);
        settings._uiTransition = root.AddComponent<UITransitionAnimation>();
        settings._uiTransition.OutroAnimation = 8;
        settings._uiTransition.OutroDuration = 0.3f;
        zoom = Make<ZoomSlider>("Zoom", root.transform);
        Set(zoom, "_slider", Make<Slider>("Slider", root.transform));
        Set(zoom, "_leftAnchoredPosition", new Vector2(40, 0));
        Set(zoom, "_rightAnchoredPosition", new Vector2(-40, 0));
        root.SetActive(true);
        Host.Step();
        return settings;
    }

    /// <summary>
    /// The camera is created before the permission grant so it exists when the camera scenes come
    /// up. With no set-up choice made, the grant opens Camera, Feeds and Mirror, and LoadSettings
    /// then adds Settings on top. The assertion checks that starting state before the calling test
    /// goes on.
    /// </summary>
    private static AppNavigation OpenCameraWithSettings(out FrontCamera camera)
    {
        AppNavigation navigation = Navigation();
        camera = Camera();
        navigation.LoadPermissionGranted();
        Host.Run(0.3f, 0.1f);
        navigation.LoadSettings();
        Host.Run(0.2f, 0.1f);
        Assert.Equal(new[] { "Camera", "Feeds", "Mirror", "Settings" }, Scenes());
        return navigation;
    }

    [Fact]
    public void SettingsSwitchTheSliderSideAndCloseResumesTheCameraAndUnloadsSettings()
    {
        OpenCameraWithSettings(out FrontCamera camera);
        // Opening Settings is expected to have paused the camera.
        Assert.False(Get<bool>(camera, "_isCameraActive"));
        SettingsController settings = Settings(out ZoomSlider zoom);
        Image left = Get<Image>(settings, "_leftButtonImage");
        Image right = Get<Image>(settings, "_rightButtonImage");
        RectTransform zoomRect = (RectTransform)zoom.transform;
        // With no saved slideOrientation, the left button starts selected.
        Assert.Equal(Color.white, left.color);
        Assert.Equal(Color.black, right.color);

        // Right stores 1, swaps the button colours, and anchors the slider to the right edge
        // (anchorMin 1, 0.5) at offset -40. Calling it again leaves the stored value at 1.
        settings.ChangeSlideOrientationToRight();
        Assert.Equal(1, PlayerPrefs.GetInt("slideOrientation"));
        Assert.Equal(Color.black, left.color);
        Assert.Equal(Color.white, right.color);
        Assert.Equal(new Vector2(1, 0.5f), zoomRect.anchorMin);
        Assert.Equal(new Vector2(-40, 0), zoomRect.anchoredPosition);
        settings.ChangeSlideOrientationToRight();
        Assert.Equal(1, PlayerPrefs.GetInt("slideOrientation"));
        settings.ChangeSlideOrientationToLeft();
        Assert.Equal(0, PlayerPrefs.GetInt("slideOrientation"));
        Assert.Equal(Color.white, left.color);
        Assert.Equal(new Vector2(0, 0.5f), zoomRect.anchorMin);
        Assert.Equal(new Vector2(40, 0), zoomRect.anchoredPosition);

        // Close resumes the camera at once, but the Settings scene stays loaded through the 0.3
        // outro. It is still loaded 0.1 later and gone after 0.6 in all.
        settings.Close();
        Assert.True(Get<bool>(camera, "_isCameraActive"));
        Host.Run(0.1f, 0.1f);
        Assert.Contains("Settings", Scenes());
        Host.Run(0.5f, 0.1f);
        Assert.Equal(new[] { "Camera", "Feeds", "Mirror" }, Scenes());
        AssertNoExceptions();
    }

    [Fact]
    public void ReScanClearsTheProfileAndEndsInTheOnboardingScene()
    {
        OpenCameraWithSettings(out FrontCamera camera);
        // Marks every profile key and HasSetUp as set so ReScan has something to clear.
        foreach (string key in new[] { "face_shape", "skin_tone", "eye_color", "eye_shape", "HasSetUp" })
        {
            PlayerPrefs.SetInt(key, 1);
        }
        // slideOrientation is a display setting, and the test expects ReScan to keep it.
        PlayerPrefs.SetInt("slideOrientation", 1);
        SettingsController settings = Settings(out ZoomSlider zoom);
        FeedController feed = Make<FeedController>("Feed");
        settings.ReScan();
        // ReScan is expected to hide the FeedController right away, before any host time passes.
        Assert.False(feed.gameObject.activeSelf);
        foreach (string key in new[] { "face_shape", "skin_tone", "eye_color", "eye_shape", "HasSetUp" })
        {
            // Every key was set to 1 above, so a result of -1 can only be the default and shows
            // the key was deleted.
            Assert.Equal(-1, PlayerPrefs.GetInt(key, -1));
        }
        Assert.Equal(1, PlayerPrefs.GetInt("slideOrientation"));
        Host.Run(0.8f, 0.1f);
        // After 0.8 only Camera and OnBoardingStart are loaded, and the camera is active again.
        Assert.Equal(new[] { "Camera", "OnBoardingStart" }, Scenes());
        Assert.True(Get<bool>(camera, "_isCameraActive"));
        AssertNoExceptions();
    }

    /// <summary>
    /// Builds a two-tip TipFlow with a 0.5 intro delay, 1 view time and a 0.5 gap, stored under the
    /// given key. It is activated but not stepped, so the first checks see the state before any
    /// host time passes.
    /// </summary>
    private TipFlow Tips(string key, out List<Tip> tips, out Button cancel)
    {
        GameObject root = Inactive("Tips");
        TipFlow flow = root.AddComponent<TipFlow>();
        tips = new List<Tip>();
        for (int i = 0; i < 2; i++)
        {
            Tip tip = Make<Tip>("Tip" + i, root.transform);
            Set(tip, "_canvasGroup", tip.gameObject.AddComponent<CanvasGroup>());
            tips.Add(tip);
        }
        cancel = Make<Button>("Cancel", root.transform);
        Set(flow, "_tips", tips);
        Set(flow, "_playerPrefsKey", key);
        Set(flow, "_introDelay", 0.5f);
        Set(flow, "_viewTime", 1f);
        Set(flow, "_timeBetweenTips", 0.5f);
        Set(flow, "_cancel", cancel);
        root.SetActive(true);
        return flow;
    }

    [Fact]
    public void TipsShowInTurnOnFirstRunSaveTheKeyAfterTheLastSkipOnCancelAndStayHiddenOnceSeen()
    {
        TipFlow flow = Tips("feed_tips", out List<Tip> tips, out Button cancel);
        Assert.False(tips[0].gameObject.activeSelf);
        Assert.False(cancel.interactable);
        // At 0.9, past the 0.5 intro, the first tip is fully shown, cancel is usable and the
        // second tip has not started.
        Host.Run(0.9f);
        Assert.True(tips[0].gameObject.activeSelf);
        Assert.Equal(1f, tips[0].GetComponent<CanvasGroup>().alpha);
        Assert.True(cancel.interactable);
        Assert.False(tips[1].gameObject.activeSelf);
        Host.Run(1.4f);
        Assert.Equal(0f, tips[0].GetComponent<CanvasGroup>().alpha);
        Assert.True(tips[1].gameObject.activeSelf);
        // 0 is also GetInt's default for a missing key, so this only shows the key is not yet 1
        // while the last tip is still showing.
        Assert.Equal(0, PlayerPrefs.GetInt("feed_tips"));
        Host.Run(1.5f);
        // After 3.8 in all, the second tip's view has ended: the key is saved as 1 and the whole
        // flow is hidden.
        Assert.Equal(1, PlayerPrefs.GetInt("feed_tips"));
        Assert.False(flow.gameObject.activeSelf);

        flow = Tips("camera_tips", out tips, out cancel);
        Host.Run(0.6f);
        // Cancel hides the current tip at once, and the next tip appears on the following step.
        // Cancel on the last tip saves the key and hides the flow, just as finishing does.
        cancel.onClick.Invoke();
        Assert.False(tips[0].gameObject.activeSelf);
        Host.Step();
        Assert.True(tips[1].gameObject.activeSelf);
        cancel.onClick.Invoke();
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("camera_tips"));
        Assert.False(flow.gameObject.activeSelf);

        // camera_tips is now 1, so a new flow for that key is expected to stay hidden.
        flow = Tips("camera_tips", out tips, out cancel);
        Host.Run(1f);
        Assert.False(flow.gameObject.activeSelf);
        AssertNoExceptions();
    }
}
