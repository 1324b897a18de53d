/*
 * Exercises the app's UI components with simulated frames, time and input. Small helpers build a
 * 1080 by 1920 root rect and place children either by anchors or by pixel corners, so expected
 * positions can be worked out by hand. Each test sets fields or private fields, advances with
 * Host.Step or Host.Run, and compares anchors, sizes, alphas, scales or counters. Touch and mouse
 * input come from Host.SetTouches and Host.SetMouse. The cases cover transitions, navigation close
 * requests, screen gating, the fader, layout and fitting helpers, the iPhone X adjuster, small
 * widget helpers, depth ordering and dragging.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class UiTests : HostTest
{
    /// <summary>
    /// A bare RectTransform root without a Canvas component; its 1080 by 1920 size fixes the pixel
    /// numbers the tests below expect.
    /// </summary>
    private static RectTransform Canvas()
    {
        RectTransform canvas = new GameObject("Canvas", typeof(RectTransform)).GetComponent<RectTransform>();
        canvas.sizeDelta = new Vector2(1080, 1920);
        return canvas;
    }

    /// <summary>
    /// Stretches the rect across the anchor area with no extra size; for example, anchors (0.4,
    /// 0.4) to (0.6, 0.6) on the root give 216 by 384 px centred at (540, 960).
    /// </summary>
    private static RectTransform Place(Component c, Vector2 min, Vector2 max)
    {
        RectTransform rt = c.GetComponent<RectTransform>();
        rt.anchorMin = min;
        rt.anchorMax = max;
        rt.sizeDelta = Vector2.zero;
        return rt;
    }

    /// <summary>
    /// Puts anchors and pivot at the bottom-left corner, so anchoredPosition is the lower-left
    /// corner in parent pixels and sizeDelta is the size in pixels.
    /// </summary>
    private static RectTransform Pixels(Component c, Vector2 corner, Vector2 size)
    {
        RectTransform rt = c.GetComponent<RectTransform>();
        rt.anchorMin = rt.anchorMax = rt.pivot = Vector2.zero;
        rt.sizeDelta = size;
        rt.anchoredPosition = corner;
        return rt;
    }

    private static void Near(Vector2 expected, Vector2 actual, float tolerance = 1e-3f)
    {
        Assert.True(Vector2.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
    }

    /// <summary>
    /// Only the position is set; the other touch fields keep their default values.
    /// </summary>
    private static Touch Finger(float x, float y)
    {
        return new Touch { position = new Vector2(x, y) };
    }

    [Fact]
    public void TransitionsSlideScaleAndFadeInAndOutAndEndAtTheSavedValues()
    {
        RectTransform canvas = Canvas();
        CanvasGroup slideGroup = Make<CanvasGroup>("Slide", canvas);
        // The alpha 0.9, scale 2 and colour alpha 0.8 are the resting values the intros must
        // return to and the outros must leave from.
        slideGroup.alpha = 0.9f;
        UITransitionAnimation slide = slideGroup.gameObject.AddComponent<UITransitionAnimation>();
        Place(slide, new Vector2(0.4f, 0.4f), new Vector2(0.6f, 0.6f));
        slide.IntroAnimation = 2;
        slide.OutroAnimation = 3;
        Image scaleImage = Make<Image>("Scale", canvas);
        scaleImage.transform.localScale = new Vector3(2, 2, 1);
        UITransitionAnimation scale = scaleImage.gameObject.AddComponent<UITransitionAnimation>();
        scale.IntroAnimation = scale.OutroAnimation = 7;
        Image fadeImage = Make<Image>("Fade", canvas);
        fadeImage.color = new Color(1, 1, 1, 0.8f);
        UITransitionAnimation fade = fadeImage.gameObject.AddComponent<UITransitionAnimation>();
        fade.IntroAnimation = fade.OutroAnimation = 8;
        UITransitionAnimation[] all = { slide, scale, fade };

        foreach (UITransitionAnimation a in all)
        {
            a.PlayIntroAnimation();
        }
        // Right after PlayIntroAnimation, the slide sits 0.6 anchor units to the left (0.4 - 0.6 =
        // -0.2), and the other values start at zero.
        Near(new Vector2(-0.2f, 0.4f), slide.GetComponent<RectTransform>().anchorMin);
        Assert.Equal(0f, slideGroup.alpha);
        Assert.Equal(0f, scaleImage.transform.localScale.x);
        Assert.Equal(0f, fadeImage.color.a);
        Host.Run(0.2f);
        float x = slide.GetComponent<RectTransform>().anchorMin.x;
        // Partway through, the slide lies strictly between its start and resting x.
        Assert.True(x > -0.2f && x < 0.4f);
        Host.Run(0.4f);
        Near(new Vector2(0.4f, 0.4f), slide.GetComponent<RectTransform>().anchorMin);
        Assert.Equal(0.9f, slideGroup.alpha, 3);
        Assert.Equal(new Vector3(2, 2, 1), scaleImage.transform.localScale);
        Assert.Equal(0.8f, fadeImage.color.a, 3);

        int calls = 0;
        foreach (UITransitionAnimation a in all)
        {
            a.PlayOutroAnimation(() => calls++);
        }
        Host.Run(0.6f);
        // Each outro callback runs once; the slide leaves 0.6 to the right (0.4 + 0.6 = 1.0), and
        // the other values reach zero.
        Assert.Equal(3, calls);
        Near(new Vector2(1f, 0.4f), slide.GetComponent<RectTransform>().anchorMin);
        Assert.Equal(0f, slideGroup.alpha, 3);
        Assert.Equal(0f, scaleImage.transform.localScale.x, 3);
        Assert.Equal(0f, fadeImage.color.a, 3);

        // Opened again 0.1 s into a slow exit, each ends at rest.
        foreach (UITransitionAnimation a in all)
        {
            a.PlayIntroAnimation();
        }
        Host.Run(0.6f);
        // A 1 s exit for the slide is still running when the intro below interrupts it 0.1 s
        // later.
        slide.OutroDuration = 1f;
        foreach (UITransitionAnimation a in all)
        {
            a.PlayOutroAnimation();
        }
        Host.Run(0.1f);
        foreach (UITransitionAnimation a in all)
        {
            a.PlayIntroAnimation();
        }
        Host.Run(1f);
        Near(new Vector2(0.4f, 0.4f), slide.GetComponent<RectTransform>().anchorMin);
        Assert.Equal(0.9f, slideGroup.alpha, 3);
        Assert.Equal(new Vector3(2, 2, 1), scaleImage.transform.localScale);
        Assert.Equal(0.8f, fadeImage.color.a, 3);
        // The count stays at 3, so no earlier callback runs again after the interrupted outros.
        Assert.Equal(3, calls);
    }

    [Fact]
    public void TransitionModesDelaysActivationAndDisabledComponent()
    {
        // The test expects outro mode 1 to invoke the callback inside the call itself, with no
        // time passing.
        UITransitionAnimation none = Make<CanvasGroup>("None").gameObject.AddComponent<UITransitionAnimation>();
        none.OutroAnimation = 1;
        bool called = false;
        none.PlayOutroAnimation(() => called = true);
        Assert.True(called);

        CanvasGroup group = Make<CanvasGroup>("Active");
        UITransitionAnimation active = group.gameObject.AddComponent<UITransitionAnimation>();
        active.OutroDelay = 0.3f;
        called = false;
        active.PlayOutroAnimation(() => called = true);
        // With a 0.3 s delay, nothing has changed at 0.2 s; by 0.4 s the default outro has
        // finished and the alpha is 0.
        Host.Run(0.2f);
        Assert.False(called);
        Assert.Equal(1f, group.alpha);
        Host.Run(0.2f);
        Assert.True(called);
        Assert.Equal(0f, group.alpha);

        // When the component is disabled, both calls are expected to do nothing: no callback, and
        // the alpha stays at 0.
        active.enabled = false;
        called = false;
        active.PlayOutroAnimation(() => called = true);
        active.PlayIntroAnimation();
        Host.Run(0.5f);
        Assert.False(called);
        Assert.Equal(0f, group.alpha);

        GameObject onEnable = Inactive("OnEnable");
        UITransitionAnimation grow = onEnable.AddComponent<UITransitionAnimation>();
        grow.ExecuteIntroWhen = 2;
        grow.IntroAnimation = 7;
        grow.IntroDelay = 1f;
        // The intro runs on activation; because the delay is skipped on first load, the first
        // growth finishes within 0.6 s.
        grow.PlayDelayOnFirstLoad = false;
        onEnable.SetActive(true);
        Assert.Equal(0f, onEnable.transform.localScale.x);
        Host.Run(0.6f);
        Assert.Equal(1f, onEnable.transform.localScale.x, 3);
        onEnable.SetActive(false);
        // Activating the object again does apply the 1 s delay: the scale is still 0 after 0.6 s
        // and reaches 1 by 1.6 s.
        onEnable.SetActive(true);
        Host.Run(0.6f);
        Assert.Equal(0f, onEnable.transform.localScale.x, 3);
        Host.Run(1f);
        Assert.Equal(1f, onEnable.transform.localScale.x, 3);

        // With no intro before it, an outro leaves from the object's own place and size.
        UITransitionAnimation exit = Make<UITransitionAnimation>("Exit", Canvas());
        Place(exit, new Vector2(0.4f, 0.4f), new Vector2(0.6f, 0.6f));
        exit.ExecuteIntroWhen = 1;
        exit.OutroAnimation = 3;
        UITransitionAnimation shrink = Make<UITransitionAnimation>("Shrink");
        shrink.transform.localScale = new Vector3(2, 2, 1);
        shrink.OutroAnimation = 7;
        exit.PlayOutroAnimation();
        shrink.PlayOutroAnimation();
        Host.Run(0.2f);
        // Partway through, the shrink is still above scale 1 on its way from 2 toward 0, and the
        // exit ends 0.6 to the right at x 1.0.
        Assert.True(shrink.transform.localScale.x > 1f);
        Host.Run(0.4f);
        Near(new Vector2(1f, 0.4f), exit.GetComponent<RectTransform>().anchorMin);
    }

    [Fact]
    public void CloseRequestPlaysTheOutrosOfCloseTransitionScreenOutAndHeaderOnce()
    {
        AppNavigation navigation = new GameObject("AppNavigation").AddComponent<AppNavigation>();
        // Lets the new navigation object run its start-up before listeners are added.
        Host.Run(0.2f);
        CanvasGroup[] groups = new CanvasGroup[3];
        UITransitionAnimation[] animations = new UITransitionAnimation[3];
        for (int i = 0; i < 3; i++)
        {
            groups[i] = Make<CanvasGroup>("Panel" + i);
            animations[i] = groups[i].gameObject.AddComponent<UITransitionAnimation>();
        }
        // The object is kept inactive while the two transition components get their lists, and is
        // then activated.
        GameObject closer = Inactive("Close");
        Set(closer.AddComponent<CloseUITransition>(), "_transitionList", new List<UITransitionAnimation> { animations[0] });
        closer.AddComponent<ActiveTrasitionOnScreenOut>().transitionList.Add(animations[1]);
        closer.SetActive(true);
        HeaderView header = animations[2].gameObject.AddComponent<HeaderView>();
        Set(header, "_stepNumText", Make<TextMeshProUGUI>("Step", header.transform));
        Set(header, "_stepDescriptionText", Make<TextMeshProUGUI>("Description", header.transform));
        header.step = "1/3";
        // One frame copies the header's step string into its text field.
        Host.Step();
        Assert.Equal("1/3", Get<TextMeshProUGUI>(header, "_stepNumText").text);

        navigation.OpenScene("Settings");
        Host.Run(0.2f);
        // Opening Settings leaves all three panels shown, but the Gallery request plays all three
        // outros within 0.3 s.
        Assert.All(groups, g => Assert.Equal(1f, g.alpha));
        navigation.OpenScene("Gallery", 0.2f);
        Host.Run(0.3f);
        Assert.All(groups, g => Assert.Equal(0f, g.alpha));

        foreach (CanvasGroup g in groups)
        {
            g.alpha = 1f;
        }
        // With the alphas reset, a second Settings request still fades nothing.
        navigation.OpenScene("Settings");
        Host.Run(0.3f);
        Assert.All(groups, g => Assert.Equal(1f, g.alpha));

        // These components are given no transitions; the object exists only to be present while
        // LoadPermissionsCheck runs.
        GameObject unloaded = Make<TextMeshProUGUI>("Unloaded").gameObject;
        unloaded.AddComponent<ActiveTrasitionOnScreenOut>();
        unloaded.AddComponent<CloseUITransition>();
        Set(unloaded.AddComponent<HeaderView>(), "_stepNumText", unloaded.GetComponent<TextMeshProUGUI>());
        Set(unloaded.GetComponent<HeaderView>(), "_stepDescriptionText", unloaded.GetComponent<TextMeshProUGUI>());
        Host.Step();
        navigation.LoadPermissionsCheck();
        Host.Run(0.2f);
        // After the request, the test expects no handler left on the navigation's
        // OnCloseSceneRequested delegate.
        Assert.Null(Get<System.Action>(navigation, "OnCloseSceneRequested"));
    }

    [Fact]
    public void ScreenOpenAndExitPlayTransitionsAndGateTheButtons()
    {
        ScreenUIBase screen = Make<ScreenUIBase>("Screen");
        Button button = Make<Button>("Button", screen.transform);
        UITransitionAnimation panel = Make<UITransitionAnimation>("Panel", screen.transform);
        panel.IntroAnimation = panel.OutroAnimation = 7;
        screen.buttonsList = new List<Button> { button };
        screen.transitionsList = new List<UITransitionAnimation> { panel };
        screen.IntroAnimationTime = screen.OutroAnimationTime = 0.6f;
        screen.selectedButton = button;
        UnityEngine.EventSystems.EventSystem events = Make<UnityEngine.EventSystems.EventSystem>("EventSystem");
        int opened = 0, closed = 0;
        screen.OnIntroAnimationCompleted = s => opened++;
        screen.OnOutroAnimationCompleted = s => closed++;

        screen.Open();
        // Buttons are locked for the whole 0.6 s intro: still locked at 0.5 s, unlocked by 0.7 s,
        // and the completion callback runs then.
        Assert.False(button.interactable);
        Host.Run(0.5f);
        Assert.False(button.interactable);
        Assert.Equal(0, opened);
        Host.Run(0.2f);
        Assert.True(button.interactable);
        Assert.Equal(1, opened);
        // When the intro ends, the selected button becomes the EventSystem's current selection.
        Assert.Same(button.gameObject, events.currentSelectedGameObject);
        Assert.Equal(1f, panel.transform.localScale.x, 3);

        screen.Exit();
        // Exit locks the buttons at once, keeps them locked after the outro, and reports
        // completion once.
        Assert.False(button.interactable);
        Host.Run(0.7f);
        Assert.Equal(1, closed);
        Assert.False(button.interactable);
        Assert.Equal(0f, panel.transform.localScale.x, 3);
    }

    [Fact]
    public void FaderFadesInAtStartAndOutOnRequest()
    {
        // Created inactive so the group and the 0.5 s fade-in time are set before the fader
        // starts.
        GameObject root = Inactive("Fader");
        CanvasGroup group = root.AddComponent<CanvasGroup>();
        group.alpha = 1f;
        Fader fader = root.AddComponent<Fader>();
        Set(fader, "_faderGroup", group);
        Set(fader, "fadeInTime", 0.5f);
        root.SetActive(true);
        Host.Run(0.3f);
        // At 0.3 s the fade-in is partway; by 0.6 s the cover is fully transparent.
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        Host.Run(0.3f);
        Assert.Equal(0f, group.alpha);
        fader.FadeOut();
        // FadeOut brings the alpha back to 1 within 1.1 s.
        Host.Run(1.1f);
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void SimpleLayoutGroupSpreadsFourChildrenInRowsAndFitsItsContainer()
    {
        RectTransform canvas = Canvas();
        SimpleLayoutGroup layout = Make<SimpleLayoutGroup>("Layout", canvas);
        // A 200 by 100 container whose lower-left corner is at (0, 500); its top edge is at 600.
        RectTransform container = Pixels(layout, new Vector2(0, 500), new Vector2(200, 100));
        layout.RelativeItemsDistance = false;
        layout.ItemsDistance = new Vector2(10, 10);
        layout.ResizeContainerToFitContent = true;
        RectTransform[] items = new RectTransform[4];
        for (int i = 0; i < 4; i++)
        {
            items[i] = Pixels(Make<Image>("Item" + i, container), Vector2.zero, new Vector2(90, 50));
        }
        Host.Step();
        Host.Step();

        // Two rows of 50 px items become a 120 px tall container. The top stays at 600, so the
        // container grows downward.
        Near(new Vector2(200, 120), container.rect.size);
        Near(new Vector2(0, 600), container.GetPositionIgnoringAnchorsAndPivot() + new Vector2(0, container.rect.height));
        // Items fill left to right and then top to bottom. The x values 5 and 105 centre two 90 px
        // items with a 10 px gap in 200 px (5 + 90 + 10 = 105).
        Vector2[] expected = { new Vector2(5, 70), new Vector2(105, 70), new Vector2(5, 10), new Vector2(105, 10) };
        for (int i = 0; i < 4; i++)
        {
            Near(expected[i], items[i].GetPositionIgnoringAnchorsAndPivot());
        }
    }

    [Fact]
    public void ContentSizeFitterGrowsItsParentDownToItsLowestChild()
    {
        RectTransform canvas = Canvas();
        ContentSizeFitterExtended fitter = Make<ContentSizeFitterExtended>("Fitter", canvas);
        RectTransform container = Pixels(fitter, new Vector2(0, 500), new Vector2(200, 100));
        // This child starts 20 px below the container's bottom; the other child lies entirely
        // inside it.
        RectTransform low = Pixels(Make<Image>("Low", container), new Vector2(0, -20), new Vector2(50, 50));
        Pixels(Make<Image>("High", container), new Vector2(60, 40), new Vector2(50, 50));
        Host.Step();
        Host.Step();

        // The container grows 20 px downward to reach the low child, its top stays at 600, and the
        // low child keeps its canvas place: 500 - 20 = 480.
        Near(new Vector2(200, 120), container.rect.size);
        Near(new Vector2(0, 480), container.GetPositionIgnoringAnchorsAndPivot());
        Near(new Vector2(0, 480), container.GetPositionIgnoringAnchorsAndPivot() + low.GetPositionIgnoringAnchorsAndPivot());

        // Fitting the width too, a child anchored at the middle keeps its place.
        fitter.AdjustWidth = true;
        RectTransform middle = Pixels(Make<Image>("Middle", container), new Vector2(60, 0), new Vector2(50, 50));
        middle.anchorMin = middle.anchorMax = new Vector2(0.5f, 0);
        Host.Step();
        Host.Step();
        Host.Step();
        // The middle child's left edge stays at 160 (the 0.5 anchor of the old 200 px width, 100,
        // plus 60), and its right edge at 160 + 50 = 210 sets the new width.
        Near(new Vector2(210, 120), container.rect.size);
        Near(new Vector2(160, 0), middle.GetPositionIgnoringAnchorsAndPivot());
    }

    [Fact]
    public void SimpleLayoutGroupLimitsTheItemsOfEachRowOrColumn()
    {
        RectTransform canvas = Canvas();
        // With content not centred, items start at the top-left: y = 400 - 50 = 350. Each step is
        // 90 + 10 = 100 px across and 50 + 10 = 60 px down.
        Vector2[][] expected =
        {
            new[] { new Vector2(0, 350), new Vector2(100, 350), new Vector2(0, 290), new Vector2(100, 290), new Vector2(0, 230) },
            new[] { new Vector2(0, 350), new Vector2(0, 290), new Vector2(100, 350), new Vector2(100, 290), new Vector2(200, 350) },
        };
        for (int direction = 0; direction < 2; direction++)
        {
            SimpleLayoutGroup layout = Make<SimpleLayoutGroup>("Layout" + direction, canvas);
            RectTransform container = Pixels(layout, Vector2.zero, new Vector2(400, 400));
            layout.SpreadDirection = direction;
            layout.CenterContent = layout.RelativeItemsDistance = false;
            layout.ItemsDistance = new Vector2(10, 10);
            layout.LimitColumns = layout.LimitRows = true;
            layout.MaxColumns = layout.MaxRows = 2;
            RectTransform[] items = new RectTransform[5];
            for (int i = 0; i < 5; i++)
            {
                items[i] = Pixels(Make<Image>("Item" + i, container), Vector2.zero, new Vector2(90, 50));
            }
            Host.Step();
            for (int i = 0; i < 5; i++)
            {
                Near(expected[direction][i], items[i].GetPositionIgnoringAnchorsAndPivot());
            }
        }
    }

    [Fact]
    public void IPhoneXAdjusterAppliesItsPropertiesOnce()
    {
        GameObject root = Inactive("Bar");
        RectTransform rt = root.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, -20);
        rt.sizeDelta = new Vector2(300, 200);
        iPhoneXUIAdjuster adjuster = root.AddComponent<iPhoneXUIAdjuster>();
        Set(adjuster, "_isIphoneX", true);
        Set(adjuster, "_anchoredPosition", new UIModificableProperty { Apply = true, Mode = UIModifyMethod.Add, Value = new Vector2(0, 44) });
        Set(adjuster, "_sizeDelta", new UIModificableProperty { Apply = true, Mode = UIModifyMethod.Subtract, Value = new Vector2(0, 88) });
        Set(adjuster, "_anchorMin", new UIModificableProperty { Apply = true, Mode = UIModifyMethod.Absolute, Value = new Vector2(0, 0.1f) });
        // Toggling activation twice checks the changes are applied only once: -20 + 44 = 24, 200 -
        // 88 = 112, anchorMin is replaced, and anchorMax keeps its default of 0.5.
        root.SetActive(true);
        root.SetActive(false);
        root.SetActive(true);

        Near(new Vector2(0, 24), rt.anchoredPosition);
        Near(new Vector2(300, 112), rt.sizeDelta);
        Near(new Vector2(0, 0.1f), rt.anchorMin);
        Near(new Vector2(0.5f, 0.5f), rt.anchorMax);
    }

    [Fact]
    public void SmallLayoutHelpersFollowTheirControls()
    {
        GameObject sliderRoot = Inactive("UnfilledSlider");
        Slider slider = Make<Slider>("Slider", sliderRoot.transform);
        UnfilledSlider unfilled = sliderRoot.AddComponent<UnfilledSlider>();
        RectTransform pre = Make<Image>("Pre", sliderRoot.transform).rectTransform;
        RectTransform post = Make<Image>("Post", sliderRoot.transform).rectTransform;
        Set(unfilled, "_slider", slider);
        Set(unfilled, "_container", Pixels(Make<Image>("Container", sliderRoot.transform), Vector2.zero, new Vector2(400, 20)));
        Set(unfilled, "_handle", Pixels(Make<Image>("Handle", sliderRoot.transform), Vector2.zero, new Vector2(40, 20)));
        Set(unfilled, "_preFill", pre);
        Set(unfilled, "_postFill", post);
        sliderRoot.SetActive(true);
        slider.value = 0.25f;
        // The fills are measured from the handle's edges: 0.25 * 400 - 40 / 2 = 80 before it and
        // 0.75 * 400 - 20 = 280 after it.
        Assert.Equal(80f, pre.sizeDelta.x, 3);
        Assert.Equal(280f, post.sizeDelta.x, 3);
        sliderRoot.SetActive(false);
        slider.value = 0.5f;
        // While the object is inactive, changing the value does not move the fills.
        Assert.Equal(80f, pre.sizeDelta.x, 3);

        GameObject pages = Inactive("Paginator");
        Paginator paginator = pages.AddComponent<Paginator>();
        HorizontalScrollSnap snap = pages.AddComponent<HorizontalScrollSnap>();
        Set(paginator, "_scrollSnap", snap);
        for (int i = 0; i < 3; i++)
        {
            paginator.imageList.Add(Make<CanvasGroup>("Dot" + i, pages.transform));
        }
        pages.SetActive(true);
        Host.Step();
        // The dot of the current page is at full alpha and the others at 0.3; after the page index
        // becomes 2, the third dot is the bright one.
        Assert.Equal(new[] { 1f, 0.3f, 0.3f }, paginator.imageList.ConvertAll(g => g.alpha).ToArray());
        snap._currentPage = 2;
        paginator.OnPageChange();
        Assert.Equal(new[] { 0.3f, 0.3f, 1f }, paginator.imageList.ConvertAll(g => g.alpha).ToArray());

        GameObject toggleRoot = Inactive("ToggleSwap");
        Toggle toggle = toggleRoot.AddComponent<Toggle>();
        ToggleSwap swap = toggleRoot.AddComponent<ToggleSwap>();
        Image icon = Make<Image>("Icon", toggleRoot.transform);
        Sprite on = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        Sprite off = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        Set(swap, "_image", icon);
        Set(swap, "_on", on);
        Set(swap, "_off", off);
        toggle.isOn = true;
        toggleRoot.SetActive(true);
        Assert.Same(on, icon.sprite);
        toggle.isOn = false;
        Assert.Same(off, icon.sprite);
        toggleRoot.SetActive(false);
        toggle.isOn = true;
        // A change made while the object was inactive is picked up when it is activated again.
        toggleRoot.SetActive(true);
        Assert.Same(on, icon.sprite);

        AspectRatioFitterUpdater updater = Make<AspectRatioFitterUpdater>("Picture");
        RawImage raw = updater.gameObject.AddComponent<RawImage>();
        raw.texture = new Texture2D(200, 100);
        Host.Step();
        // The fitter's ratio follows the texture's width over height each frame: 200 / 100 = 2,
        // then 100 / 400 = 0.25.
        Assert.Equal(2f, updater.GetComponent<AspectRatioFitter>().aspectRatio, 3);
        raw.texture = new Texture2D(100, 400);
        Host.Step();
        Assert.Equal(0.25f, updater.GetComponent<AspectRatioFitter>().aspectRatio, 3);

        RectTransform aligned = Make<Image>("Aligned").rectTransform;
        aligned.SetFromAlignment(SpriteAlignment.MiddleRight, new Vector2(-10, 5));
        // MiddleRight puts both anchors and the pivot at (1, 0.5) and uses the offset as the
        // anchored position.
        Near(new Vector2(1, 0.5f), aligned.anchorMin);
        Near(new Vector2(1, 0.5f), aligned.pivot);
        Near(new Vector2(-10, 5), aligned.anchoredPosition);

        UIConstantRotate spinner = Make<UIConstantRotate>("Spinner");
        Host.Run(0.1f);
        // Euler angles are reported in the range 0 to 360, so 330 is also what a turn of -30
        // degrees in 0.1 s gives.
        Assert.Equal(330f, spinner.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void DepthOrderFollowsTheYAxisEachRenderedFrame()
    {
        DepthOrderAccordingToYAxis depth = new GameObject("World").AddComponent<DepthOrderAccordingToYAxis>();
        depth.ReservedDepthUnitsBetweenObjects = 4;
        float[] heights = { 1f, 3f, 1f, -2f };
        SpriteRenderer[] sprites = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++)
        {
            sprites[i] = new GameObject("Sprite" + i).AddComponent<SpriteRenderer>();
            sprites[i].transform.SetParent(depth.transform);
            sprites[i].transform.position = new Vector3(0, heights[i], 0);
        }
        int changes = 0;
        depth.OnDepthChanged = () => changes++;
        Host.Step();

        // Higher y draws first. Distinct heights 3, 1 and -2 get orders 0, 5 and 10: each step is
        // the 4 reserved units plus one. The two sprites at height 1 share order 5.
        Assert.Equal(new[] { 5, 0, 5, 10 }, System.Array.ConvertAll(sprites, s => s.sortingOrder));
        // A single frame raises one change notification.
        Assert.Equal(1, changes);
    }

    [Fact]
    public void DragableFollowsOneFingerInsideItsRadiusWithinLimitsAndPinchResizesWithinScale()
    {
        RectTransform canvas = Canvas();
        DragableUI panel = Make<DragableUI>("Panel", canvas);
        RectTransform rt = Place(panel, new Vector2(0.4f, 0.4f), new Vector2(0.6f, 0.6f));
        panel.ClickRadious = 0.3f;
        int started = 0, ended = 0;
        panel.OnInteractionStart = () => started++;
        panel.OnInteractionEnd = () => ended++;
        // A second draggable is created and destroyed before input starts, so the test also covers
        // a destroyed instance that no longer takes input.
        DragableUI other = Make<DragableUI>("Other", canvas);
        Host.Step();
        Object.Destroy(other.gameObject);
        Host.Step();

        // The touch starts on the panel's centre (540, 960). A 108 px move is 108 / 1080 = 0.1 in
        // anchor units, so anchorMin moves from 0.4 to 0.5.
        Host.SetTouches(Finger(540, 960));
        Host.Step();
        Host.SetTouches(Finger(648, 960));
        Host.Step();
        Near(new Vector2(0.5f, 0.4f), rt.anchorMin);
        Assert.Equal(1, started);
        Host.SetTouches(Finger(864, 1152));
        Host.Step();
        // A move of 216 px right and 192 px up is 0.2 and 0.1 of the canvas.
        Near(new Vector2(0.7f, 0.5f), rt.anchorMin);
        Host.SetTouches(Finger(1080, 1152));
        Host.Step();
        // Another 216 px would put anchorMin at 0.9, but the panel stops at 0.8, where its right
        // edge reaches 1.0.
        Near(new Vector2(0.8f, 0.5f), rt.anchorMin);
        Host.SetTouches();
        Host.Step();
        Assert.Equal(1, ended);

        // The mouse press is far from the panel, whose centre is now at (972, 1152), so nothing
        // moves and no start or end is raised.
        Host.SetMouse(new Vector2(100, 100), true);
        Host.Step();
        Host.SetMouse(new Vector2(200, 200), true);
        Host.Step();
        Host.SetMouse(new Vector2(200, 200), false);
        Host.Step();
        Near(new Vector2(0.8f, 0.5f), rt.anchorMin);
        Assert.Equal(1, started);
        Assert.Equal(1, ended);

        Vector2 center = new Vector2(0.9f, 0.6f);
        Host.SetTouches(Finger(900, 1152), Finger(1000, 1152));
        Host.Step();
        // The finger gap grows from 100 to 150, so the 0.2 size becomes 0.3, and the panel keeps
        // its own centre rather than moving to the fingers' midpoint.
        Host.SetTouches(Finger(875, 1152), Finger(1025, 1152));
        Host.Step();
        Near(new Vector2(0.3f, 0.3f), rt.anchorMax - rt.anchorMin);
        Near(center, (rt.anchorMin + rt.anchorMax) * 0.5f);
        // Each frame scales by the change in gap since the previous frame. 150 to 225 would give
        // 0.45, and 225 to 50 would give about 0.07; neither is applied.
        Host.SetTouches(Finger(837.5f, 1152), Finger(1062.5f, 1152));
        Host.Step();
        Near(new Vector2(0.3f, 0.3f), rt.anchorMax - rt.anchorMin);
        Host.SetTouches(Finger(925, 1152), Finger(975, 1152));
        Host.Step();
        Near(new Vector2(0.3f, 0.3f), rt.anchorMax - rt.anchorMin);
        Host.SetTouches(Finger(920, 1152), Finger(980, 1152));
        Host.Step();
        // The ratio is still taken from the previous gap: 0.3 * 60 / 50 = 0.36.
        Near(new Vector2(0.36f, 0.36f), rt.anchorMax - rt.anchorMin);
    }
}
