/*
 * Builds the Mirror scene's objects in code and drives them with synthetic drags, taps, arrow keys
 * and button clicks. Build creates everything under an inactive root and fills scene-set fields by
 * reflection, then activates the root and steps once. The tests check the mode order and its
 * limits, the view alphas, the menu's open state and position, the hint fade, and which scenes the
 * menu loads. Exceptions raised inside engine callbacks show up only as log lines, so each test
 * scans the log at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : HostTest
{
    private MirrorController _controller;
    private SwipeDetection _swipe;
    private DoubleTap _tap;
    private MenuOptionsView _menu;
    private CanvasGroup _hints;
    /// <summary>
    /// Buttons are kept by name so tests can click them after Build.
    /// </summary>
    private readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();

    private static CanvasGroup Group(string name, Transform parent)
    {
        return Make<CanvasGroup>(name, parent);
    }

    private Button Btn(string name, Transform parent)
    {
        return _buttons[name] = Make<Button>(name, parent);
    }

    /// <summary>
    /// Every mode view gets its canvas group and transition hint before activation; Alpha later
    /// reads that canvas group.
    /// </summary>
    private static T View<T>(string name, Transform parent) where T : ModeView
    {
        T view = Make<T>(name, parent);
        Set(view, "_canvasGroup", view.gameObject.AddComponent<CanvasGroup>());
        Set(view, "_transitionHint", Make<Image>(name + "Hint", view.transform).gameObject);
        return view;
    }

    /// <summary>The Mirror scene's objects: three mode views, gestures, menu, hints and a menu-screen view.</summary>
    private void Build()
    {
        Transform root = Inactive("Mirror").transform;
        _swipe = Make<SwipeDetection>("Swipe", root);
        _tap = Make<DoubleTap>("Tap", root);
        // Two taps must fall within 0.3 s to count as a double tap, and pointer movement beyond 20
        // px counts as a drag.
        Set(_tap, "_maxSpacing", 0.3f);
        Set(_tap, "_dragThreshold", 20f);
        Set(_tap, "_swipe", _swipe);

        _menu = Make<MenuOptionsView>("Menu", root);
        RectTransform menuRect = (RectTransform)_menu.transform;
        // The menu is 600 tall and starts at y 600; it counts as open at y 0.
        menuRect.sizeDelta = new Vector2(1080, 600);
        menuRect.anchoredPosition = new Vector2(0, 600);
        Set(_menu, "_canvasGroup", _menu.gameObject.AddComponent<CanvasGroup>());
        Set(_menu, "_menuHamburger", Btn("Hamburger", root));
        Set(_menu, "_galleryButton", Btn("Gallery", root));
        Set(_menu, "_settingsButton", Btn("Settings", root));
        Set(_menu, "_hamburgerCanvasGroup", Group("HamburgerGroup", root));
        Set(_menu, "_hamburger", Make<Image>("Arrow", root));

        NavigationHints hints = Make<NavigationHints>("Hints", root);
        foreach (string field in new[] { "_mirrorHints", "_selfieHints", "_timelapseHints" })
        {
            Set(hints, field, new GameObject(field, typeof(RectTransform)));
        }
        foreach (string field in new[] { "_zoomCanvasGroup", "_hintsCanvasGroup", "_paginationHint", "_menuHamburgerHint" })
        {
            Set(hints, field, Group(field, root));
        }
        _hints = Get<CanvasGroup>(hints, "_hintsCanvasGroup");

        _controller = Make<MirrorController>("Controller", root);
        _controller._selfie = View<ModeView>("Selfie", root);
        _controller._mirror = View<ModeView>("MirrorView", root);
        _controller._timelapse = View<ModeView>("Timelapse", root);
        Set(_controller, "_tapButton", _tap);
        Set(_controller, "_swipe", _swipe);
        Set(_controller, "_menuOptionsView", _menu);
        Set(_controller, "_hints", hints);
        Set(_controller, "_slider", new GameObject("Slider", typeof(RectTransform)));

        MenuModeView menuScreen = View<MenuModeView>("MenuScreen", root);
        Set(menuScreen, "_controller", _controller);
        Set(menuScreen, "_mirrorButtons", new List<Button> { Btn("ToMirror", root) });
        Set(menuScreen, "_menuButtons", new List<Button> { Btn("ToMenu", root) });
        Set(menuScreen, "_selfieButton", Btn("ToSelfie", root));
        Set(menuScreen, "_timelapseButton", Btn("ToTimelapse", root));
        Set(menuScreen, "_feedButton", Btn("ToFeed", root));

        root.gameObject.SetActive(true);
        Host.Step();
    }

    /// <summary>
    /// A swipe starts at (540, 960), passes its halfway point and ends at the full offset; the 0.3
    /// s run lets the fade finish.
    /// </summary>
    private void Swipe(float dx, float dy)
    {
        Vector2 start = new Vector2(540, 960);
        _swipe.OnBeginDrag(new PointerEventData(null) { position = start });
        _swipe.OnDrag(new PointerEventData(null) { position = start + new Vector2(dx, dy) * 0.5f });
        _swipe.OnDrag(new PointerEventData(null) { position = start + new Vector2(dx, dy) });
        _swipe.OnEndDrag(new PointerEventData(null) { position = start + new Vector2(dx, dy) });
        Host.Run(0.3f);
    }

    private static float Alpha(ModeView view)
    {
        return view.GetComponent<CanvasGroup>().alpha;
    }

    private void AssertNoExceptions()
    {
        Assert.DoesNotContain(Host.LogLines, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void SwipesAndArrowKeysStepThroughModesStoppingAtTheEndsAndFadingTheViews()
    {
        Build();
        List<AppMode> changes = new List<AppMode>();
        _controller.OnModeChanged += changes.Add;
        Assert.Equal(AppMode.Mirror, _controller.Mode);
        Assert.Equal(1f, Alpha(_controller._mirror));
        Assert.Equal(0f, Alpha(_controller._timelapse));

        // Traced: a left swipe goes Mirror to Timelapse, another left swipe at that end does
        // nothing, and a right swipe returns to Mirror. Two right swipes reach Selfie, with the
        // second ignored. The tiny swipe neither changes mode nor opens the menu.
        Swipe(-300, 20);
        Assert.Equal(AppMode.Timelapse, _controller.Mode);
        Assert.Equal(1f, Alpha(_controller._timelapse));
        Assert.Equal(0f, Alpha(_controller._mirror));
        Swipe(-300, 0);
        Swipe(300, 0);
        Assert.Equal(AppMode.Mirror, _controller.Mode);
        Assert.Equal(0f, Alpha(_controller._timelapse));
        Assert.Equal(1f, Alpha(_controller._mirror));
        Swipe(300, 0);
        Swipe(300, 0);
        Swipe(0.05f, -0.05f);
        Assert.Equal(AppMode.Selfie, _controller.Mode);
        Assert.Equal(1f, Alpha(_controller._selfie));
        Assert.False(_menu.IsOpen);

        // The arrow keys move the other way from the swipes: Right goes Selfie to Mirror to
        // Timelapse, and Left goes back to Mirror. That gives the six changes asserted below.
        Host.PressKey(KeyCode.RightArrow);
        Host.Run(0.3f);
        Host.PressKey(KeyCode.RightArrow);
        Host.Run(0.3f);
        Host.PressKey(KeyCode.LeftArrow);
        Host.Run(0.3f);
        Assert.Equal(new[] { AppMode.Timelapse, AppMode.Mirror, AppMode.Selfie, AppMode.Mirror, AppMode.Timelapse, AppMode.Mirror }, changes);

        // The menu-screen buttons set modes directly; the change list was checked before these
        // clicks.
        _buttons["ToTimelapse"].onClick.Invoke();
        Assert.Equal(AppMode.Timelapse, _controller.Mode);
        _buttons["ToMirror"].onClick.Invoke();
        Assert.Equal(AppMode.Mirror, _controller.Mode);
        _buttons["ToMenu"].onClick.Invoke();
        Assert.True(_menu.IsOpen);
        AssertNoExceptions();
    }

    [Fact]
    public void SwipeDownOpensTheMenuATapClosesItAndADragSnapsPastHalfItsHeight()
    {
        Build();
        RectTransform menuRect = (RectTransform)_menu.transform;
        // A downward swipe of 300 px opens the menu, sliding it to y 0 and making it interactable.
        Swipe(10, -300);
        Assert.True(_menu.IsOpen);
        Assert.Equal(0f, menuRect.anchoredPosition.y, 2);
        Assert.True(_menu.GetComponent<CanvasGroup>().interactable);

        // A single tap closes the menu, but not within 0.2 s; by 0.6 s it is back at y 600 and the
        // hints are hidden.
        _tap.OnPointerDown(new PointerEventData(null));
        Host.Run(0.2f);
        Assert.True(_menu.IsOpen);
        Host.Run(0.4f);
        Assert.False(_menu.IsOpen);
        Assert.Equal(600f, menuRect.anchoredPosition.y, 2);
        Assert.Equal(0f, _hints.alpha);

        // A lone tap brings the hints back to full alpha within 0.7 s, and two taps one frame
        // apart leave them showing.
        _tap.OnPointerDown(new PointerEventData(null));
        Host.Run(0.7f);
        Assert.Equal(1f, _hints.alpha);
        _tap.OnPointerDown(new PointerEventData(null));
        Host.Step();
        _tap.OnPointerDown(new PointerEventData(null));
        Host.Run(0.5f);
        Assert.Equal(1f, _hints.alpha);
        _tap.OnPointerDown(new PointerEventData(null));
        Swipe(0, -300);
        Host.Run(0.5f);
        Assert.True(_menu.IsOpen);

        // Half the 600 height is 300: dragging up 400 closes, dragging down 250 from closed falls
        // short and snaps back, and dragging down 400 opens.
        Drag(400);
        Assert.False(_menu.IsOpen);
        Assert.Equal(600f, menuRect.anchoredPosition.y, 2);
        Drag(-250);
        Assert.False(_menu.IsOpen);
        Assert.Equal(600f, menuRect.anchoredPosition.y, 2);
        Drag(-400);
        Assert.True(_menu.IsOpen);
        Assert.Equal(0f, menuRect.anchoredPosition.y, 2);
        AssertNoExceptions();
    }

    /// <summary>
    /// The step between the drag and its end gives the menu a frame to apply the offset before it
    /// decides where to snap.
    /// </summary>
    private void Drag(float dy)
    {
        _menu.OnBeginDrag(new PointerEventData(null));
        _menu.OnDrag(new PointerEventData(null) { delta = new Vector2(0, dy) });
        Host.Step();
        _menu.OnEndDrag(new PointerEventData(null));
        Host.Run(0.3f);
    }

    [Fact]
    public void MenuGalleryAndSettingsButtonsPauseTheCameraAndLoadTheirScenes()
    {
        // AppNavigation is created and run first, so scene loads and camera pausing work when the
        // menu buttons are clicked.
        new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);
        FrontCamera camera = Inactive("FrontCamera").AddComponent<FrontCamera>();
        Set(camera, "_image", camera.gameObject.AddComponent<RawImage>());
        Set(camera, "_imageFitter", camera.gameObject.AddComponent<AspectRatioFitter>());
        Set(camera, "_resolution", CameraResoltution.VGA);
        camera.gameObject.SetActive(true);
        Build();
        Host.Run(0.2f, 0.1f);
        Assert.True(Get<bool>(camera, "_isCameraActive"));

        Swipe(0, -300);
        // The gallery button closes the menu at once, loads scene "00" and stops the camera;
        // unloading that scene turns the camera back on.
        _buttons["Gallery"].onClick.Invoke();
        Assert.False(_menu.IsOpen);
        Host.Run(0.2f, 0.1f);
        Assert.True(SceneManager.GetSceneByName("00").isLoaded);
        Assert.False(Get<bool>(camera, "_isCameraActive"));

        SceneManager.UnloadSceneAsync("00");
        Host.Run(0.2f, 0.1f);
        Assert.True(Get<bool>(camera, "_isCameraActive"));
        _buttons["Settings"].onClick.Invoke();
        Host.Run(0.2f, 0.1f);
        Assert.True(SceneManager.GetSceneByName("Settings").isLoaded);
        Assert.False(Get<bool>(camera, "_isCameraActive"));
        AssertNoExceptions();
    }
}
