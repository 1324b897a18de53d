/*
 * Drives a hand-built selfie flow in the test host and checks its files, animations and analytics.
 * Build creates a camera, a mirror, a SelfieController, an alert, a SelfieView and a PreviewView,
 * wires their private fields through Set, and records each preview the controller raises. Each
 * test takes a picture by clicking the take button and then advances simulated time with Host.Run
 * or StepUntil so capture, saving and tweens can finish. It then inspects the persistent data
 * folder, the preview panel's rect, alpha and interactivity, and the logged events. Other cases
 * cover sharing, deleting, a save that fails, and the gallery thumbnail chosen at start-up.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SelfieTests : HostTest
{
    private FrontCamera _camera;
    private SelfieController _controller;
    private CanvasGroup _viewGroup;
    private CanvasGroup _previewGroup;
    private Button _take;
    private Button _gallery;
    private Button _save;
    private Button _delete;
    private Button _share;
    private RawImage _galleryThumb;
    private RawImage _previewImage;
    private RectTransform _container;
    private RectTransform _matchGallery;
    private AlertPrompt _alert;
    /// <summary>
    /// Set by the OnPreviewGenerated handler in Build; TakeSelfie polls _taken, and the failed-save
    /// test expects it to stay null.
    /// </summary>
    private Texture _taken;
    private Texture _takenThumb;
    /// <summary>
    /// Counts preview events, so the first test can check that two quick clicks give only one
    /// preview.
    /// </summary>
    private int _previews;

    private void Build()
    {
        // The camera object is activated only after its image and fitter fields are set, so the
        // component does not start with those fields empty.
        GameObject cameraObject = Inactive("FrontCamera");
        _camera = cameraObject.AddComponent<FrontCamera>();
        Set(_camera, "_image", cameraObject.AddComponent<RawImage>());
        Set(_camera, "_imageFitter", cameraObject.AddComponent<AspectRatioFitter>());
        cameraObject.SetActive(true);

        MirrorController mirror = Inactive("Mirror").AddComponent<MirrorController>();
        GameObject root = Inactive("Canvas");
        ((RectTransform)root.transform).sizeDelta = new Vector2(1080, 1920);

        _controller = Make<SelfieController>("Controller", root.transform);
        _alert = Make<AlertPrompt>("Alert", root.transform);
        Set(_alert, "_text", _alert.gameObject.AddComponent<TextMeshProUGUI>());
        // The alert starts hidden so the failed-save test can check that an error turns it on.
        _alert.gameObject.SetActive(false);
        Set(_controller, "_alert", _alert);

        SelfieView view = Make<SelfieView>("SelfieView", root.transform);
        _viewGroup = view.gameObject.AddComponent<CanvasGroup>();
        _take = Make<Button>("Take", view.transform);
        _gallery = Make<Button>("Gallery", view.transform);
        _galleryThumb = Make<RawImage>("Thumb", _gallery.transform);
        Set(view, "_canvasGroup", _viewGroup);
        Set(view, "_mirrorController", mirror);
        Set(view, "_controllerContainer", _controller.gameObject);
        Set(view, "_takeSelfieBtn", _take);
        Set(view, "_openGalleryBtn", _gallery);
        Set(view, "_previewImage", _galleryThumb);
        Set(view, "_previewFitter", _galleryThumb.gameObject.AddComponent<AspectRatioFitter>());

        // The preview is stretched over the whole 1080 by 1920 canvas, so a slide of one canvas
        // height moves the container to y -1920 in the delete test.
        PreviewView preview = Make<PreviewView>("Preview", root.transform);
        RectTransform previewRect = (RectTransform)preview.transform;
        previewRect.anchorMin = Vector2.zero;
        previewRect.anchorMax = Vector2.one;
        previewRect.sizeDelta = Vector2.zero;
        _previewGroup = preview.gameObject.AddComponent<CanvasGroup>();
        _container = (RectTransform)Inactive("Container", preview.transform).transform;
        _container.anchorMin = Vector2.zero;
        _container.anchorMax = Vector2.one;
        // With stretched anchors, a size delta of (-40, -80) makes the container 40 px narrower
        // and 80 px shorter than the preview; the save test expects both values to be replaced by
        // those of _matchGallery.
        _container.sizeDelta = new Vector2(-40, -80);
        // Target rect for the save animation: the container should end with this anchored position
        // (60, 100) and size (120, 120).
        _matchGallery = (RectTransform)Inactive("MatchGallery", preview.transform).transform;
        _matchGallery.anchoredPosition = new Vector2(60, 100);
        _matchGallery.sizeDelta = new Vector2(120, 120);
        _previewImage = Make<RawImage>("Image", _container);
        _save = Make<Button>("Save", _container);
        _delete = Make<Button>("Delete", _container);
        _share = Make<Button>("Share", _container);
        Set(preview, "_canvasGroup", _previewGroup);
        Set(preview, "_startInvisible", true);
        Set(preview, "_controllerContainer", _controller.gameObject);
        Set(preview, "_close", Make<Button>("Close", _container));
        Set(preview, "_delete", _delete);
        Set(preview, "_save", _save);
        Set(preview, "_share", _share);
        Set(preview, "_image", _previewImage);
        Set(preview, "_fitter", _previewImage.gameObject.AddComponent<AspectRatioFitter>());
        Set(preview, "_blur", Make<Image>("Blur", preview.transform).gameObject);
        Set(preview, "_container", _container);
        // The tests wait 0.4 s after a capture and 0.5 to 0.6 s after save or delete, which is
        // longer than this 0.3 s duration.
        Set(preview, "_duration", 0.3f);
        Set(preview, "_selfieView", view);
        Set(preview, "_matchGallery", _matchGallery);
        root.SetActive(true);

        // Keeps the full texture and the thumbnail from the most recent preview, which the tests
        // later compare against the preview and gallery images.
        _controller.OnPreviewGenerated += (texture, thumb) =>
        {
            _taken = texture;
            _takenThumb = thumb;
            _previews++;
        };
        // Gives start-up code 0.3 s of simulated time before a test acts, so the gallery button
        // already reflects any saved thumbnails.
        Host.Run(0.3f);
    }

    private string[] Pictures()
    {
        // Ordinal sorting puts the picture before its thumbnail, because after the shared stem '.'
        // sorts below '_'; files[0] is therefore the full picture and files[1] the thumbnail.
        return Directory.GetFiles(Host.PersistentDataPath).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal).ToArray();
    }

    private void TakeSelfie()
    {
        // The second click comes while the first capture is still running, and the test expects it
        // to add neither a preview nor files.
        _take.onClick.Invoke();
        _take.onClick.Invoke();
        Assert.True(StepUntil(() => _taken != null));
        // StepUntil returns once a preview exists; the extra 0.4 s lets the preview's 0.3 s entry
        // animation finish.
        Host.Run(0.4f);
    }

    [Fact]
    public void TakingWritesPictureAndThumbnailAndSavingShrinksPreviewIntoGalleryButton()
    {
        Build();
        // No thumbnails exist yet, so the gallery button starts hidden.
        Assert.False(_gallery.gameObject.activeSelf);

        TakeSelfie();
        Assert.Equal(1, _previews);
        string[] files = Pictures();
        Assert.Equal(2, files.Length);
        // The picture name is expected to be eight digits, a dash, six digits and .jpg, and the
        // thumbnail name is that stem plus "_thumbnail.jpg".
        Assert.Matches(new Regex(@"^\d{8}-\d{6}\.jpg$"), files[0]);
        Assert.Equal(Path.GetFileNameWithoutExtension(files[0]) + "_thumbnail.jpg", files[1]);
        Texture2D saved = new Texture2D(2, 2);
        saved.LoadImage(File.ReadAllBytes(Path.Combine(Host.PersistentDataPath, files[0])));
        // The saved picture is 480 px high and keeps the 1080 by 1920 proportions: with integer
        // arithmetic the width is 1080 * 480 / 1920 = 270.
        Assert.Equal((1080 * 480 / 1920, 480), (saved.width, saved.height));
        saved.LoadImage(File.ReadAllBytes(Path.Combine(Host.PersistentDataPath, files[1])));
        Assert.Equal((256, 256), (saved.width, saved.height));

        Assert.Same(_taken, _previewImage.texture);
        // After capture the preview is fully visible, the container is back at its resting
        // position and the panel accepts input.
        Assert.Equal(1f, _previewGroup.alpha);
        Assert.Equal(Vector2.zero, _container.anchoredPosition);
        Assert.True(_previewGroup.interactable);
        Assert.Contains("Selfie Taken=", FirebaseAnalytics.LoggedEvents);

        _save.onClick.Invoke();
        Host.Run(0.6f);
        // Saving shrinks the container onto _matchGallery's rect, fades the preview out and makes
        // the gallery button visible.
        Assert.Equal(_matchGallery.anchoredPosition, _container.anchoredPosition);
        Assert.Equal(_matchGallery.sizeDelta, _container.sizeDelta);
        Assert.Equal(0f, _previewGroup.alpha);
        Assert.True(_gallery.gameObject.activeSelf);
        Texture2D shown = Assert.IsType<Texture2D>(_galleryThumb.texture);
        // Pixels are compared rather than references, so the gallery image only has to show the
        // same thumbnail content.
        Assert.Equal(((Texture2D)_takenThumb).GetPixels32(), shown.GetPixels32());
        Assert.True(_viewGroup.interactable);
        // After saving, the camera is expected to report fresh frames again.
        Assert.True(_camera.HasNewFrame);
        Assert.Contains("Selfie Saved=", FirebaseAnalytics.LoggedEvents);
    }

    [Fact]
    public void ShareHandsFullPictureAndDeleteRemovesBothFilesAndSlidesPreviewAway()
    {
        Build();
        TakeSelfie();
        string[] files = Pictures();

        _share.onClick.Invoke();
        // Exactly one share is expected, and it carries only the full picture's path, not the
        // thumbnail.
        Assert.Equal(new[] { Path.Combine(Host.PersistentDataPath, files[0]) }, NativeShare.Shares.Single());
        Assert.Contains("Selfie Shared=", FirebaseAnalytics.LoggedEvents);

        _delete.onClick.Invoke();
        Host.Run(0.5f);
        // Deleting removes both the picture and its thumbnail, and the container slides one canvas
        // height downward.
        Assert.Empty(Pictures());
        Assert.Equal(-1920f, _container.anchoredPosition.y);
        Assert.Equal(0f, _previewGroup.alpha);
        Assert.Null(_previewImage.texture);
        // With no pictures left, the gallery button hides again.
        Assert.False(_gallery.gameObject.activeSelf);
        Assert.True(_viewGroup.interactable);
    }

    [Fact]
    public void FailedSaveShowsAlertAndLetsTheNextPictureThrough()
    {
        Build();
        _take.onClick.Invoke();
        // The click disables the view at once, before any saving happens.
        Assert.False(_viewGroup.interactable);
        Directory.Delete(Host.PersistentDataPath, true);
        // Replacing the data folder with a plain file makes the pending write fail.
        File.WriteAllText(Host.PersistentDataPath, "not a folder");
        Host.Run(0.3f);

        Assert.True(_alert.gameObject.activeSelf);
        Assert.Contains("error saving", _alert.GetComponent<TextMeshProUGUI>().text);
        // The failed save raises no preview, leaves the preview hidden, re-enables the view and
        // restarts the camera.
        Assert.Null(_taken);
        Assert.Equal(0f, _previewGroup.alpha);
        Assert.True(_viewGroup.interactable);
        Assert.True(_camera.HasNewFrame);

        File.Delete(Host.PersistentDataPath);
        Directory.CreateDirectory(Host.PersistentDataPath);
        // One click is enough after the folder is restored, which shows that the failed attempt
        // did not leave a capture in progress.
        _take.onClick.Invoke();
        Assert.True(StepUntil(() => _taken != null));
        Assert.Equal(2, Pictures().Length);
    }

    [Fact]
    public void GalleryButtonShowsNewestSavedThumbnailAtStart()
    {
        Directory.CreateDirectory(Host.PersistentDataPath);
        // The second file name sorts later and its thumbnail is 256 by 192, so the assertions can
        // tell which of the two the gallery shows.
        File.WriteAllBytes(Path.Combine(Host.PersistentDataPath, "20240101-120000_thumbnail.jpg"), new Texture2D(256, 256).EncodeToJPG());
        File.WriteAllBytes(Path.Combine(Host.PersistentDataPath, "20240102-120000_thumbnail.jpg"), new Texture2D(256, 192).EncodeToJPG());
        Build();
        Assert.True(_gallery.gameObject.activeSelf);
        Assert.Equal((256, 192), (_galleryThumb.texture.width, _galleryThumb.texture.height));
        // The fitter takes the thumbnail's width over height: 256 / 192 ≈ 1.333, compared to 3
        // decimals.
        Assert.Equal(256f / 192f, _galleryThumb.GetComponent<AspectRatioFitter>().aspectRatio, 3);
    }
}
