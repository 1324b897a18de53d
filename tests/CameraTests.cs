/*
 * Tests the front-camera components against the host's webcam, which the constructor backs with a
 * PNG written under Root. Each test adds components to a root, fills their serialized fields by
 * reflection through Set, activates the root, then advances time with Host.Run or Host.Step before
 * checking results. The tests cover preview orientation, mirroring, pausing and a missing device,
 * then zoom by double tap, slider and toggle button, then JPG saving and capture sizes after a
 * rotation.
 */
using System.Collections.Generic;
using System.IO;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CameraTests : HostTest
{
    public CameraTests()
    {
        // Every test starts from a 200×120 frame; the saving test overwrites the file with a
        // 320×180 one before it builds its camera.
        Host.WebcamImage = Path.Combine(Root, "webcam.png");
        Directory.CreateDirectory(Root);
        File.WriteAllBytes(Host.WebcamImage, new Texture2D(200, 120).EncodeToPNG());
    }

    [Fact]
    public void MirrorPreviewShowsUprightMirroredWebcamPausesResumesAndSurvivesNoDevice()
    {
        // A 90-degree rotation makes the upright frame 120 wide and 200 tall, so the fitter ratio
        // checked below is 120 / 200 = 0.6.
        Host.WebcamRotationAngle = 90;
        FrontCamera camera = MakeCamera(out RawImage image, out AspectRatioFitter fitter);
        Host.Run(0.1f);
        WebCamTexture webcam = Assert.IsType<WebCamTexture>(image.texture);
        Assert.Equal(0.6f, fitter.aspectRatio, 4);
        Assert.True(camera.IsFlippedHorizontally);

        // Disabling must stop the webcam and clear HasNewFrame; re-enabling must restart playback
        // and report a new frame after one step.
        camera.Enable(false);
        Host.Step();
        Assert.False(webcam.isPlaying);
        Assert.False(camera.HasNewFrame);
        camera.Enable(true);
        Host.Step();
        Assert.True(webcam.isPlaying && camera.HasNewFrame);

        // Each camera is destroyed at once, so only one FrontCamera exists when the next is built.
        // A device list of "back" gives an unmirrored preview.
        Object.DestroyImmediate(camera.gameObject);
        Host.Cameras = "back";
        camera = MakeCamera(out image, out fitter);
        Host.Run(0.1f);
        Assert.IsType<WebCamTexture>(image.texture);
        Assert.False(camera.IsFlippedHorizontally);

        Object.DestroyImmediate(camera.gameObject);
        // With no devices the camera must stay usable: Enable and ApplyZoom run without a texture,
        // and it still registers as Instance with a frame width of 0.
        Host.Cameras = "";
        camera = MakeCamera(out image, out fitter);
        Host.Run(0.1f);
        camera.Enable(true);
        camera.ApplyZoom(2f);
        Host.Run(0.1f);
        Assert.Same(camera, FrontCamera.Instance);
        Assert.Null(image.texture);
        Assert.False(camera.HasNewFrame);
        Assert.Equal(0, camera.FrameWidth);
    }

    [Fact]
    public void DoubleTapSliderAndToggleZoomTheCameras()
    {
        // A max zoom of 3 is where the slider's 1–3 range checked below comes from.
        FrontCamera camera = MakeCamera(out _, out _, 3f);
        GameObject root = Inactive("Zoom");
        DoubleTap doubleTap = root.AddComponent<DoubleTap>();
        Set(doubleTap, "_maxSpacing", 0.3f);
        Zoom zoom = root.AddComponent<Zoom>();
        Set(zoom, "_camera", camera);
        Set(zoom, "_doubleTap", doubleTap);
        root.SetActive(true);
        Host.Run(0.1f);
        // Two pointer-downs one frame apart zoom to 1.5. After a 0.5 s pause, which is longer than
        // the 0.3 s spacing, the next pair zooms back to 1.
        doubleTap.OnPointerDown(new PointerEventData(null));
        Host.Step();
        doubleTap.OnPointerDown(new PointerEventData(null));
        Assert.Equal(1.5f, Get<float>(camera, "_zoomFactor"));
        Host.Step(0.5f);
        doubleTap.OnPointerDown(new PointerEventData(null));
        doubleTap.OnPointerDown(new PointerEventData(null));
        Assert.Equal(1f, Get<float>(camera, "_zoomFactor"));

        // Orientation 1 anchors the slider to the right edge at x −40. Switching the pref to 0 and
        // calling UpdateSliderView moves it to the left edge at x +40.
        PlayerPrefs.SetInt("slideOrientation", 1);
        GameObject sliderRoot = Inactive("ZoomSlider");
        Slider slider = Make<Slider>("Slider", sliderRoot.transform);
        ZoomSlider zoomSlider = sliderRoot.AddComponent<ZoomSlider>();
        Set(zoomSlider, "_slider", slider);
        Set(zoomSlider, "_rightAnchoredPosition", new Vector2(-40f, 0f));
        Set(zoomSlider, "_leftAnchoredPosition", new Vector2(40f, 0f));
        sliderRoot.SetActive(true);
        Host.Step();
        RectTransform rect = (RectTransform)sliderRoot.transform;
        Assert.Equal((1f, 3f), (slider.minValue, slider.maxValue));
        Assert.Equal((new Vector2(1f, 0.5f), new Vector2(-40f, 0f)), (rect.anchorMin, rect.anchoredPosition));
        slider.value = 2.5f;
        Assert.Equal(2.5f, Get<float>(camera, "_zoomFactor"));
        zoomSlider.NotifyZoomChange();
        // The logged 75 is 2.5's place in the 1–3 range as a percentage: (2.5 − 1) / (3 − 1) =
        // 0.75.
        Assert.Contains("Zoom Changed=75", FirebaseAnalytics.LoggedEvents);
        PlayerPrefs.SetInt("slideOrientation", 0);
        zoomSlider.UpdateSliderView();
        Assert.Equal((new Vector2(0f, 0.5f), new Vector2(40f, 0f)), (rect.anchorMax, rect.anchoredPosition));

        GameObject previewRoot = Inactive("WebcamPreview");
        RawImage previewImage = Make<RawImage>("Image", previewRoot.transform);
        WebcamPreview preview = previewRoot.AddComponent<WebcamPreview>();
        Set(preview, "_image", previewImage);
        Set(preview, "_imageParent", previewRoot.transform);
        Set(preview, "_imageFitter", previewImage.gameObject.AddComponent<AspectRatioFitter>());
        Button button = Make<Button>("ZoomButton", previewRoot.transform);
        ZoomToggle toggle = previewRoot.AddComponent<ZoomToggle>();
        Set(toggle, "_webcam", preview);
        Set(toggle, "_button", button);
        Set(toggle, "_zoomValues", new List<float> { 1.5f, 2f });
        previewRoot.SetActive(true);
        Host.Run(0.1f);
        List<float> zooms = new List<float>();
        // Each press is read back as the image's x scale. After the last listed value, 2, the
        // third press returns to 1.
        for (int i = 0; i < 3; i++)
        {
            button.onClick.Invoke();
            Host.Run(0.1f);
            zooms.Add(previewImage.rectTransform.localScale.x);
        }
        Assert.Equal(new[] { 1.5f, 2f, 1f }, zooms);
    }

    [Fact]
    public void SavesGoOnAfterAFailedWriteAndCapturesFollowARotation()
    {
        File.WriteAllBytes(Host.WebcamImage, new Texture2D(320, 180).EncodeToPNG());
        Host.WebcamRotationAngle = 90;
        FrontCamera camera = MakeCamera(out _, out _);
        Host.Run(0.1f);
        // The first save targets a folder that does not exist and passes no callback. The later
        // save into Root must still write its file and report a texture of 180×320, the upright
        // size of the rotated 320×180 frame.
        camera.SavePictureAsJPG(Path.Combine(Root, "missing", "a.jpg"), null);
        Host.Run(0.2f);
        Texture2D saved = null;
        camera.SavePictureAsJPG(Path.Combine(Root, "b.jpg"), t => saved = t);
        Host.Run(0.2f);
        Assert.True(File.Exists(Path.Combine(Root, "b.jpg")));
        Assert.Equal((180, 320), (saved.width, saved.height));

        // The device turns to landscape: the next capture takes the new upright size.
        Host.WebcamRotationAngle = 0;
        (Host.ScreenWidth, Host.ScreenHeight) = (1920, 1080);
        camera.TakePictureAndGetTexture(t => saved = t);
        Host.Run(0.1f);
        Assert.Equal((320, 180), (saved.width, saved.height));
    }

    private static FrontCamera MakeCamera(out RawImage image, out AspectRatioFitter fitter, float maxZoom = 2f)
    {
        // Fields are set before the root is activated, so the camera starts with them filled.
        // maxZoom is 2 unless a test passes another.
        GameObject root = Inactive("FrontCamera");
        FrontCamera camera = root.AddComponent<FrontCamera>();
        image = Make<RawImage>("Preview", root.transform);
        fitter = image.gameObject.AddComponent<AspectRatioFitter>();
        Set(camera, "_image", image);
        Set(camera, "_imageFitter", fitter);
        Set(camera, "_maxAllowedZoom", maxZoom);
        root.SetActive(true);
        return camera;
    }
}
