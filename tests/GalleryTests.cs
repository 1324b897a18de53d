/*
 * Exercises the selfie gallery. Each test writes timestamp-named JPEG pairs, a full image and a
 * _thumbnail, into Host.PersistentDataPath, builds the gallery and preview UI in code, then works
 * it through toggles, button clicks and host runs. Assertions read month headers and cells back
 * out of the EnhancedScroller, and check the files left on disk, the host's gallery folder and
 * permission list, and what NativeShare recorded. The fields hold the objects made by BuildGallery
 * and BuildPreview so helpers like Cell, Headers and AlertText can reach them; each BuildGallery
 * call replaces them.
 */
using System.IO;
using System.Linq;
using EnhancedScrollerDemos.Merged;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using VideoPlayerControls;
using VideoPlayerControls.SeparatedUI;
using Xunit;

public class GalleryTests : HostTest
{
    /// <summary>
    /// The permission the save buttons are expected to need. Tests add it to
    /// Host.GrantedPermissions or check that a save request added it.
    /// </summary>
    private const string StoragePermission = "android.permission.WRITE_EXTERNAL_STORAGE";

    private MultipleCellTypesDemo _gallery;
    private EnhancedScroller _scroller;
    private GameObject _noData;
    private GameObject _confirmPanel;
    private Button _confirmYes;
    private Button _close;
    private AlertPrompt _alert;
    private MultiSelectionOptionsView _options;
    private SelfieGalleryPreviewView _preview;
    private VideoPlayerControllerOriginal _video;

    [Fact]
    public void GalleryListsSelfiesByMonthSelectsDeletesAndPreviewsSavesShares()
    {
        // One April selfie and two from March, with thumbnail widths 12, 14 and 16 so each loaded
        // cell can be told apart by its texture width.
        string april = Selfie("20240405-090909", 12);
        string march20 = Selfie("20240320-111111", 14);
        string march15 = Selfie("20240315-101010", 16);
        Host.Cameras = "";
        new GameObject("FrontCamera").AddComponent<FrontCamera>();
        new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);
        // UnloadGallery.Load is expected to load the scene named 00, which the gallery's close
        // button later unloads.
        new GameObject("Gallery button").AddComponent<UnloadGallery>().Load();
        Host.Run(0.1f);
        Assert.True(SceneManager.GetSceneByName("00").isLoaded);

        BuildGallery();
        Host.Run(0.5f);
        CanvasGroup group = _gallery.GetComponent<CanvasGroup>();
        Assert.Equal(1f, group.alpha);
        Assert.True(group.interactable);
        Assert.Equal(0f, ((RectTransform)_gallery.transform).anchoredPosition.x, 2);
        Assert.False(_noData.activeSelf);
        // Each header is the title plus the count, newest month first: April holds one selfie and
        // March two.
        Assert.Equal(new[] { "April 2024 1", "March 2024 2" }, Headers());
        // Thumbnails arrive over several steps, so StepUntil waits until all three cells have a
        // texture. Cell returns null until a view is bound to that name, hence the ?. check.
        Assert.True(StepUntil(() => new[] { april, march20, march15 }.All(name => Cell(name)?._image.texture != null)));
        Assert.Equal(12, Cell(april)._image.texture.width);
        Assert.Equal(14, Cell(march20)._image.texture.width);
        Assert.Equal(16, Cell(march15)._image.texture.width);

        Assert.False(_options.gameObject.activeSelf);
        // Two picks across both groups are expected to bring up the options bar within 0.6.
        Cell(april)._toggle.isOn = true;
        Cell(march15)._toggle.isOn = true;
        Host.Run(0.6f);
        Assert.True(_options.gameObject.activeSelf);
        Get<Button>(_options, "_deleteBtn").onClick.Invoke();
        Assert.True(_confirmPanel.activeSelf);
        // Yes runs ConfirmDelete and then hides the panel. The two April/March picks are then
        // expected to lose both their files, while march20 keeps both of its files.
        _confirmYes.onClick.Invoke();
        Host.Run(0.6f);
        foreach (string name in new[] { april, march15 })
        {
            Assert.False(File.Exists(Full(name)));
            Assert.False(File.Exists(Thumb(name)));
        }
        Assert.True(File.Exists(Full(march20)) && File.Exists(Thumb(march20)));
        Assert.True(AppData.ShouldUpdateThumbnail);
        // The emptied April group disappears, March drops to one, and the selection is cleared.
        Assert.Equal(new[] { "March 2024 1" }, Headers());
        Assert.False(_options.gameObject.activeSelf);
        Assert.False(Cell(march20)._toggle.isOn);

        // march20's full image was written 14 * 10 = 140 pixels wide, while its thumbnail is 14. A
        // width of 140 therefore shows the preview loaded the full file, not the thumbnail.
        Open(march20);
        Assert.Equal(140, Get<RawImage>(_preview, "_image").texture.width);
        Assert.True(Get<GameObject>(_preview, "_imagePreview").activeSelf);
        Assert.Equal(1f, _preview.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(Vector2.zero, Get<RectTransform>(_preview, "_container").anchoredPosition);

        // With the permission already granted, save is expected to copy the full image's bytes
        // into the single subfolder of Host.GalleryPath as Selfie_1.jpg and show the saved alert.
        Host.GrantedPermissions.Add(StoragePermission);
        Get<Button>(_preview, "_save").onClick.Invoke();
        Assert.Equal(File.ReadAllBytes(Full(march20)), File.ReadAllBytes(Path.Combine(Directory.GetDirectories(Host.GalleryPath).Single(), "Selfie_1.jpg")));
        Assert.True(_alert.gameObject.activeSelf);
        Assert.Equal("Media saved to Gallery.", AlertText());
        Get<Button>(_preview, "_share").onClick.Invoke();
        // Share records one call whose list holds just the full-size path.
        Assert.Equal(new[] { Full(march20) }, NativeShare.Shares.Single());

        // Closing the preview fades its alpha to 0, and the gallery close button unloads scene 00.
        Get<Button>(_preview, "_close").onClick.Invoke();
        Host.Run(0.5f);
        Assert.Equal(0f, _preview.GetComponent<CanvasGroup>().alpha);
        _close.onClick.Invoke();
        Host.Run(0.5f);
        Assert.False(SceneManager.GetSceneByName("00").isLoaded);
    }

    [Fact]
    public void NoSavedPicturesShowsNoDataAndKeepsScrollerOff()
    {
        // No selfie files are written here, so the gallery has nothing to list.
        BuildGallery();
        Host.Run(0.5f);
        Assert.True(_noData.activeSelf);
        // With no pictures the scroller stays disabled and builds no cells, but the gallery still
        // fades in.
        Assert.False(_scroller.enabled);
        Assert.Empty(_scroller.GetComponentsInChildren<CellView>());
        Assert.True(AppData.HasNoPictures);
        Assert.Equal(1f, _gallery.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void StoragePermissionAsksOnceThenDeniedShowsMessageAndGrantedSavesAll()
    {
        string a = Selfie("20240405-090909", 12);
        string b = Selfie("20240320-111111", 14);
        BuildGallery();
        Host.Run(0.5f);
        Cell(a)._toggle.isOn = true;
        Cell(b)._toggle.isOn = true;
        Button save = Get<Button>(_options, "_saveBtn");

        // The host will refuse permission requests. The first save asks and is refused without
        // writing or showing any message; only the second refused save shows the settings message.
        Host.GrantPermissions = false;
        save.onClick.Invoke();
        Assert.False(Directory.Exists(Host.GalleryPath));
        Assert.False(_alert.gameObject.activeSelf);

        save.onClick.Invoke();
        Assert.False(Directory.Exists(Host.GalleryPath));
        Assert.Equal("Please enable Storage Permissions for this app in your device Settings.", AlertText());

        // Reset keeps the selfie files, so cells for a and b are found again in the rebuilt
        // gallery.
        Host.Reset();
        Host.GrantPermissions = true;
        BuildGallery();
        Host.Run(0.5f);
        Cell(a)._toggle.isOn = true;
        Cell(b)._toggle.isOn = true;
        Get<Button>(_options, "_saveBtn").onClick.Invoke();
        // This time the save request is granted, the permission is recorded, and both selections
        // are copied.
        Assert.Contains(StoragePermission, Host.GrantedPermissions);
        Assert.Equal(2, Directory.GetFiles(Directory.GetDirectories(Host.GalleryPath).Single()).Length);
        Assert.Equal("Media saved to Gallery.", AlertText());
        Get<Button>(_options, "_shareBtn").onClick.Invoke();
        // Share lists the full paths in the order a, b.
        Assert.Equal(new[] { Full(a), Full(b) }, NativeShare.Shares.Single());

        // The permission is already held while requests would be refused, so the preview save
        // should go ahead without asking. Reset left the two earlier copies in place, giving 3
        // files.
        Host.Reset();
        Host.GrantedPermissions.Add(StoragePermission);
        Host.GrantPermissions = false;
        BuildGallery();
        Host.Run(0.5f);
        Open(a);
        Get<Button>(_preview, "_save").onClick.Invoke();
        Assert.Equal(3, Directory.GetFiles(Directory.GetDirectories(Host.GalleryPath).Single()).Length);
    }

    [Fact]
    public void DeletingFromPreviewKeepsRestOfSelectionDropsEmptiedGroupAndLastOneShowsNoData()
    {
        string first = Selfie("20240405-090909", 12);
        string second = Selfie("20240402-080808", 13);
        string march = Selfie("20240320-111111", 14);
        // Turns the March item into a video: the jpg is replaced by the sample mp4 under the same
        // base name, and the thumbnail is kept.
        File.Delete(Full(march));
        File.Copy(Path.Combine(System.AppContext.BaseDirectory, "data", "media", "1.mp4"), Path.Combine(Host.PersistentDataPath, march + ".mp4"));
        BuildGallery();
        Host.Run(0.5f);
        // The video still counts in its month, giving March 1.
        Assert.Equal(new[] { "April 2024 2", "March 2024 1" }, Headers());

        Cell(first)._toggle.isOn = true;
        Cell(second)._toggle.isOn = true;
        Host.Run(0.6f);
        foreach (string name in new[] { first, second })
        {
            // Deleting from the preview should remove only the previewed item. After the first
            // pass the second April selfie stays selected, the options bar stays up, and share
            // sends just that item.
            Open(name);
            Get<Button>(_preview, "_delete").onClick.Invoke();
            _confirmYes.onClick.Invoke();
            Host.Run(0.6f);
            Assert.False(File.Exists(Full(name)) || File.Exists(Thumb(name)));
            Assert.True(AppData.ShouldUpdateThumbnail);
            Assert.Equal(0f, _preview.GetComponent<CanvasGroup>().alpha);
            if (name == first)
            {
                Assert.Equal(new[] { "April 2024 1", "March 2024 1" }, Headers());
                Assert.True(_options.gameObject.activeSelf);
                Assert.True(Cell(second)._toggle.isOn);
                Get<Button>(_options, "_shareBtn").onClick.Invoke();
                Assert.Equal(new[] { Full(second) }, NativeShare.Shares.Single());
            }
        }
        // Both April selfies are gone, so their group is dropped; the options hide once nothing is
        // selected.
        Assert.Equal(new[] { "March 2024 1" }, Headers());
        Assert.False(_options.gameObject.activeSelf);
        Assert.False(_noData.activeSelf);

        // Clicked directly instead of through Open, because Open waits on the image preview's
        // texture rather than on the video.
        Cell(march)._open.onClick.Invoke();
        Host.Run(0.5f);
        Assert.True(Get<GameObject>(_preview, "_videoPreview").activeSelf);
        Assert.False(Get<GameObject>(_preview, "_imagePreview").activeSelf);
        Assert.Equal("file:///" + Path.Combine(Host.PersistentDataPath, march + ".mp4"), _video.PlayURL);
        VideoPlayerViewOriginal view = _video.GetComponent<VideoPlayerViewOriginal>();
        Get<Button>(view, "_playButton").onClick.Invoke();
        Host.Run(0.2f);
        // After play starts, the total time for the sample clip is expected to read 00:01.
        Assert.Equal("00:01", Get<TextMeshProUGUI>(view, "_totalTime").text);
        Get<Button>(_preview, "_delete").onClick.Invoke();
        _confirmYes.onClick.Invoke();
        Host.Run(0.6f);
        // The 2024* pattern covers both the mp4 and its thumbnail, so deleting the video removes
        // both files and leaves the gallery empty.
        Assert.Empty(Directory.GetFiles(Host.PersistentDataPath, "2024*"));
        Assert.Empty(Headers());
        Assert.True(_noData.activeSelf);
        Assert.True(AppData.HasNoPictures);
    }

    /// <summary>
    /// Writes a square thumbnail width by width, and a full image ten times as wide with a 16:9
    /// portrait height. For width 14 that is a 14 by 14 thumbnail and a 140 by 248 full image,
    /// since 140 * 16 / 9 rounds down to 248. Returns the base name.
    /// </summary>
    private string Selfie(string name, int thumbnailWidth)
    {
        Directory.CreateDirectory(Host.PersistentDataPath);
        File.WriteAllBytes(Thumb(name), Jpeg(thumbnailWidth, thumbnailWidth));
        File.WriteAllBytes(Full(name), Jpeg(thumbnailWidth * 10, thumbnailWidth * 10 * 16 / 9));
        return name;
    }

    /// <summary>
    /// Opens the cell's preview, waits until the full image texture is set, then runs 0.4 so the
    /// 0.3 _duration transition set in BuildPreview has finished.
    /// </summary>
    private void Open(string name)
    {
        Cell(name)._open.onClick.Invoke();
        Assert.True(StepUntil(() => Get<RawImage>(_preview, "_image").texture != null));
        Host.Run(0.4f);
    }

    /// <summary>
    /// Fills a texture with one colour and encodes it as JPEG; tests only rely on the image's size.
    /// </summary>
    private static byte[] Jpeg(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.SetPixels32(Enumerable.Repeat(new Color32(200, 120, 40, 255), width * height).ToArray());
        texture.Apply();
        return texture.EncodeToJPG();
    }

    private static string Thumb(string name) => Path.Combine(Host.PersistentDataPath, name + "_thumbnail.jpg");

    private static string Full(string name) => Path.Combine(Host.PersistentDataPath, name + ".jpg");

    private string AlertText() => Get<TextMeshProUGUI>(_alert, "_text").text;

    /// <summary>
    /// Joins each header's title and count with a space, for example April 2024 1, in hierarchy
    /// order.
    /// </summary>
    private string[] Headers() => _scroller.GetComponentsInChildren<CellViewHeader>()
        .Select(h => Get<TextMeshProUGUI>(h, "_title").text + " " + Get<TextMeshProUGUI>(h, "_count").text).ToArray();

    /// <summary>
    /// Finds the cell whose bound RowData has this ImageName. It returns null when no cell view is
    /// currently bound to that name.
    /// </summary>
    private SingleCellView Cell(string name) => _scroller.GetComponentsInChildren<SingleCellView>()
        .FirstOrDefault(c => Get<RowData>(c, "_data")?.ImageName == name);

    /// <summary>
    /// Makes a header or row template of width 1000 and the given height (100 for headers, 300 for
    /// rows), which the gallery receives as its cell view prefabs.
    /// </summary>
    private static T Prefab<T>(string name, float height) where T : Component
    {
        GameObject prefab = new GameObject(name, typeof(RectTransform));
        Host.MakePrefab(prefab);
        ((RectTransform)prefab.transform).sizeDelta = new Vector2(1000f, height);
        return prefab.AddComponent<T>();
    }

    private static T Child<T>(Component parent, string name) where T : Component => Make<T>(name, parent.transform);

    /// <summary>
    /// Builds the gallery under an inactive 1080 by 1920 root so every field is assigned before
    /// activation. It creates a 1000 by 1800 scroller, header and row prefabs with three cells per
    /// row, a no-data view, a confirm panel, a close button, an alert and the options bar, then
    /// adds the preview. Each call replaces the stored fields.
    /// </summary>
    private void BuildGallery()
    {
        GameObject root = Inactive("Gallery");
        ((RectTransform)root.transform).sizeDelta = new Vector2(1080f, 1920f);
        CanvasGroup canvasGroup = root.AddComponent<CanvasGroup>();
        _gallery = root.AddComponent<MultipleCellTypesDemo>();
        _scroller = Child<EnhancedScroller>(_gallery, "Scroller");
        ((RectTransform)_scroller.transform).sizeDelta = new Vector2(1000f, 1800f);

        CellViewHeader header = Prefab<CellViewHeader>("Header", 100f);
        Set(header, "_title", Child<TextMeshProUGUI>(header, "Title"));
        Set(header, "_count", Child<TextMeshProUGUI>(header, "Count"));
        CellViewRow row = Prefab<CellViewRow>("Row", 300f);
        row.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 10f;
        SingleCellView[] cells = new SingleCellView[3];
        for (int i = 0; i < cells.Length; i++)
        {
            // Each cell shows its thumbnail in a RawImage on an inactive container, with a toggle
            // for selection and a button that opens the preview.
            SingleCellView cell = cells[i] = Child<SingleCellView>(row, "Cell" + i);
            cell.container = Inactive("Container", cell.transform);
            cell._image = cell.container.AddComponent<RawImage>();
            cell._toggle = Child<Toggle>(cell, "Toggle");
            cell._open = Child<Button>(cell, "Open");
        }
        Set(row, "_cells", cells);

        _noData = Inactive("NoData", root.transform);
        _confirmPanel = Inactive("Confirm", root.transform);
        _confirmPanel.SetActive(false);
        _confirmYes = Child<Button>(_confirmPanel.transform, "Yes");
        // Listeners run in the order they were added, so ConfirmDelete runs before the panel is
        // hidden.
        _confirmYes.onClick.AddListener(_gallery.ConfirmDelete);
        _confirmYes.onClick.AddListener(() => _confirmPanel.SetActive(false));
        _close = Child<Button>(_gallery, "Close");
        GameObject alert = Inactive("Alert", root.transform);
        alert.SetActive(false);
        _alert = alert.AddComponent<AlertPrompt>();
        Set(_alert, "_text", Child<TextMeshProUGUI>(_alert, "Text"));
        _gallery.scroller = _scroller;
        _gallery.headerCellViewPrefab = header;
        _gallery.rowCellViewPrefab = row;
        _gallery._closeButton = _close;
        _gallery._noDataView = _noData;
        _gallery._confirmPanel = _confirmPanel;
        _gallery._saveAlert = _alert;
        Set(_gallery, "_canvasGroup", canvasGroup);

        _options = Child<MultiSelectionOptionsView>(_gallery, "Options");
        ((RectTransform)_options.transform).sizeDelta = new Vector2(1080f, 200f);
        // The options bar starts inactive; tests expect it to appear only while something is
        // selected.
        Set(_options, "_startInactive", true);
        Set(_options, "_controller", _gallery);
        Set(_options, "_deleteBtn", Child<Button>(_options, "Delete"));
        Set(_options, "_shareBtn", Child<Button>(_options, "Share"));
        Set(_options, "_saveBtn", Child<Button>(_options, "Save"));

        BuildPreview(root);
        root.SetActive(true);
    }

    /// <summary>
    /// Builds the preview with an image side and a video side. The image side has a RawImage, a
    /// fitter, a blur and a container that moves over _duration 0.3. The video side has a
    /// VideoPlayer driven by its controller, and a view with play and pause buttons, time texts and
    /// a buffering object. One slider serves as both the scrub controller's _slider and the view's
    /// _videoScrubber.
    /// </summary>
    private void BuildPreview(GameObject root)
    {
        GameObject previewObject = Inactive("Preview", root.transform);
        ((RectTransform)previewObject.transform).sizeDelta = new Vector2(1080f, 1920f);
        CanvasGroup canvasGroup = previewObject.AddComponent<CanvasGroup>();
        _preview = previewObject.AddComponent<SelfieGalleryPreviewView>();
        Set(_preview, "_canvasGroup", canvasGroup);
        Set(_preview, "_startInvisible", true);
        Set(_preview, "_controller", _gallery);
        foreach (string button in new[] { "_close", "_delete", "_save", "_share" })
        {
            Set(_preview, button, Child<Button>(_preview, button));
        }
        GameObject imagePreview = Inactive("ImagePreview", previewObject.transform);
        Set(_preview, "_imagePreview", imagePreview);
        Set(_preview, "_image", imagePreview.AddComponent<RawImage>());
        Set(_preview, "_fitter", imagePreview.AddComponent<AspectRatioFitter>());
        Set(_preview, "_blur", Child<Image>(_preview, "Blur").gameObject);
        Set(_preview, "_container", (RectTransform)imagePreview.transform);
        Set(_preview, "_duration", 0.3f);

        GameObject videoPreview = Inactive("VideoPreview", previewObject.transform);
        Set(_preview, "_videoPreview", videoPreview);
        GameObject playerObject = Inactive("Player", videoPreview.transform);
        VideoPlayer player = playerObject.AddComponent<VideoPlayer>();
        _video = playerObject.AddComponent<VideoPlayerControllerOriginal>();
        _video.Player = player;
        VideoScrubController scrub = Child<VideoScrubController>(_video, "Scrub");
        Slider slider = Child<Slider>(scrub, "Slider");
        Set(scrub, "_slider", slider);
        VideoPlayerViewOriginal view = playerObject.AddComponent<VideoPlayerViewOriginal>();
        Set(view, "_controller", _video);
        Set(view, "_scrubController", scrub);
        Set(view, "_videoPlane", Child<RawImage>(view, "Plane"));
        foreach (string text in new[] { "_currentTime", "_totalTime", "_seekTime" })
        {
            Set(view, text, Child<TextMeshProUGUI>(view, text));
        }
        Set(view, "_playButton", Child<Button>(view, "Play"));
        Set(view, "_pauseButton", Child<Button>(view, "Pause"));
        Set(view, "_videoScrubber", slider);
        Set(view, "_scrubTimeCanvasGroup", Child<CanvasGroup>(view, "ScrubTime"));
        Set(view, "_bufferingPreloader", Inactive("Buffering", playerObject.transform));
        // The preview reaches the video through this controller, whose PlayURL the tests read
        // after opening a video.
        Set(_preview, "_videoPlayer", _video);
    }
}
