/*
 * Drives the content feed against a local WebServicesServer that answers both the content.example
 * and media.example hosts and records every request line. BuildFeed rebuilds the scene by hand,
 * wiring FeedController to its loading panel, tips, menu, media player, scroll view and layout
 * lines through reflection. Tests then step the host until items and thumbnails arrive. NewSession
 * imitates a fresh launch between phases of one test, so prefs written earlier are read back as a
 * later run sees them. The helpers play user input: swipes and taps on items, and mouse drags of
 * the panel.
 */
using System.Collections.Concurrent;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using VideoPlayerControls.SeparatedUI;
using WebServices;
using Xunit;

public class FeedTests : HostTest
{
    private readonly WebServicesServer _server = new WebServicesServer();
    private readonly ConcurrentQueue<string> _requests = new ConcurrentQueue<string>();
    private FeedController _feed;
    private LoadingPanel _loading;
    private GameObject _failed;
    private RectTransform _container;
    private TipController _tips;
    private MenuOptionsView _menu;
    private GameObject _closeButton;
    private VideoPlayerController _video;
    private ImageViewer _viewer;

    public FeedTests()
    {
        // Every request line is queued, so a test can check the query the feed sent.
        _server.Log = _requests.Enqueue;
        _server.Start(0);
        NewSession();
    }

    public override void Dispose()
    {
        _server.Dispose();
        base.Dispose();
    }

    /// <summary>A new launch: engine state and the feed's statics start over, prefs are read again from disk.</summary>
    private void NewSession()
    {
        Host.Reset();
        // Both content hosts go to the one local server, so the entry list and the media come from
        // the same place.
        Host.HostMap = "content.example,media.example=" + _server.BaseUrl;
        FeedController.FirstOpen = true;
        FeedController.MaxItemToShowOnThisSession = 0;
        FeedController.DeleteActive = false;
    }

    private static GameObject Child(string name, Transform parent, float y = 0)
    {
        GameObject child = Inactive(name, parent);
        child.transform.localPosition = new Vector3(0, y, 0);
        return child;
    }

    private static Transform ItemPrefab(string name)
    {
        // The Panel child holding the thumbnail and title is the rect a swipe moves sideways; the
        // swipe checks read its x.
        GameObject prefab = Host.MakePrefab(new GameObject(name, typeof(RectTransform)));
        GameObject panel = Child("Panel", prefab.transform);
        FeedItem item = prefab.AddComponent<FeedItem>();
        Set(item, "_thumbnail", Make<Image>("Thumb", panel.transform));
        Set(item, "_title", Make<TextMeshProUGUI>("Title", panel.transform));
        item.thisPanelRectTransform = (RectTransform)panel.transform;
        return prefab.transform;
    }

    private static Tip MakeTip(string name, Transform parent)
    {
        Tip tip = Make<Tip>(name, parent);
        Set(tip, "_canvasGroup", tip.gameObject.AddComponent<CanvasGroup>());
        return tip;
    }

    /// <summary>The feed as the scene holds it: panel at y -900 (closed), item line -700, feed line -600, maximize line -300, top 0.</summary>
    private void BuildFeed()
    {
        GameObject canvas = Inactive("Canvas");
        Transform root = canvas.transform;
        GameObject panel = Child("Feeds", root, -900);
        _feed = panel.AddComponent<FeedController>();
        Transform t = panel.transform;

        _loading = Make<LoadingPanel>("Loading", t);
        Set(_loading, "_loadingState", Child("Spinner", _loading.transform));
        _failed = Child("Failed", _loading.transform);
        _failed.SetActive(false);
        Set(_loading, "_failedState", _failed);

        _menu = Make<MenuOptionsView>("Menu", root);
        Set(_menu, "_menuHamburger", Make<Button>("Hamburger", _menu.transform));
        Set(_menu, "_galleryButton", Make<Button>("Gallery", _menu.transform));
        Set(_menu, "_settingsButton", Make<Button>("Settings", _menu.transform));
        Set(_menu, "_hamburger", Make<Image>("Arrow", _menu.transform));
        GameObject tips = Child("Tips", root);
        tips.SetActive(false);
        _tips = tips.AddComponent<TipController>();
        Set(_tips, "_cancelButton", Child("Cancel", tips.transform));
        Tip[] tipList = { MakeTip("TipFeed", tips.transform), MakeTip("TipBrightness", tips.transform), MakeTip("TipZoom", tips.transform) };
        Set(_tips, "_tipFeed", tipList[0]);
        Set(_tips, "_tipBrightness", tipList[1]);
        Set(_tips, "_tipZoom", tipList[2]);
        _tips._tipList = tipList.Select(tip => tip.gameObject).ToList();

        GameObject media = Child("Media", root);
        MediaPlayerController player = media.AddComponent<MediaPlayerController>();
        GameObject videoObject = Inactive("Video");
        videoObject.transform.SetParent(media.transform, false);
        _video = videoObject.AddComponent<VideoPlayerController>();
        videoObject.AddComponent<UITransitionAnimation>();
        videoObject.AddComponent<CanvasGroup>();
        Set(_video, "_player", videoObject.AddComponent<VideoPlayer>());
        _video._videoPlane = (RectTransform)Child("Plane", videoObject.transform).transform;
        _video._closeButton = (RectTransform)Child("Close", videoObject.transform).transform;
        _video._canvas = canvas.AddComponent<Canvas>();
        _video._dragleableUI = Inactive("Drag").AddComponent<DragableUI>();
        VideoPlayerView view = Inactive("View").AddComponent<VideoPlayerView>();
        view._videoPlane = Make<RawImage>("Plane", view.transform);
        view._bufferingPreloader = Child("Buffering", view.transform);
        view._controlRect = (RectTransform)Child("Controls", view.transform).transform;
        view._videoPanel = (RectTransform)Child("Panel", view.transform).transform;
        _video._videoPlayerView = view;
        GameObject viewerObject = Inactive("Viewer");
        viewerObject.transform.SetParent(media.transform, false);
        _viewer = viewerObject.AddComponent<ImageViewer>();
        viewerObject.AddComponent<UITransitionAnimation>();
        viewerObject.AddComponent<CanvasGroup>();
        Set(_viewer, "_image", Make<Image>("Image", viewerObject.transform));
        // A picture tap is expected to activate the image viewer, and a video tap the video
        // controller.
        Set(player, "_videoPlayerController", _video);
        Set(player, "_imageViewer", _viewer);

        GameObject viewport = Child("Viewport", t);
        _container = (RectTransform)Child("Items", viewport.transform).transform;
        ScrollRect scroll = Make<ScrollRect>("Scroll", t);
        scroll.content = _container;
        scroll.horizontal = false;
        ImagesDownloader images = Make<ImagesDownloader>("Images", t);
        images.SaveImagesOnList = true;
        _closeButton = Make<CloseButtonPanel>("CloseButton", t).gameObject;

        Set(_feed, "_loadingPanel", _loading);
        Set(_feed, "_tipController", _tips);
        Set(_feed, "_arrowImage", Child("ArrowImage", t));
        Set(_feed, "_closeButtonPanel", _closeButton.GetComponent<CloseButtonPanel>());
        Set(_feed, "ButtonDrag", Child("ButtonDrag", t));
        Set(_feed, "limitYToOpenItemFeed", Child("FeedLine", root, -600).transform);
        Set(_feed, "limitYToOpenItem", Child("ItemLine", root, -700).transform);
        Set(_feed, "limitYToMaximize", Child("MaximizeLine", root, -300).transform);
        Set(_feed, "maximizePos", Child("Top", root, 0).transform);
        Set(_feed, "_requestBase", Make<RequestBase>("Request", t));
        Set(_feed, "_preloader", Child("Preloader", t));
        Set(_feed, "_prefabItem", ItemPrefab("VideoItem"));
        Set(_feed, "_prefabItemImage", ItemPrefab("ImageItem"));
        Set(_feed, "_itemContainer", _container);
        Set(_feed, "_feedsCanvasGroup", panel.AddComponent<CanvasGroup>());
        Set(_feed, "_videoPlayerController", player);
        Set(_feed, "_videoPlayerGO", media);
        _feed._scrollRect = scroll;
        _feed._imageDownloader = images;
        _feed.viewPortRect = (RectTransform)viewport.transform;
        _feed._noFeedsItemMessage = Child("NoItems", t);
        // The canvas is activated only after every reference above has been set.
        canvas.SetActive(true);
    }

    private bool Loaded(int count)
    {
        // A matching count is not enough: an item counts as loaded only once its thumbnail sprite
        // has arrived.
        return _feed._feedItemList.Count == count && _feed._feedItemList.All(item => item._spriteImage != null);
    }

    private FeedItem[] ShownItems()
    {
        return _container.GetComponentsInChildren<FeedItem>().Where(item => item._data != null).ToArray();
    }

    private static void Swipe(FeedItem item, float dx)
    {
        // The drag goes dx to the right and 10 up. In maximized mode, 300 dismisses an item, while
        // 150 lets its panel spring back to x 0.
        item.OnBeginDrag(new PointerEventData(null) { position = new Vector2(500, 900) });
        item.OnDrag(new PointerEventData(null) { position = new Vector2(500 + dx, 910) });
        item.OnEndDrag(new PointerEventData(null) { position = new Vector2(500 + dx, 910) });
    }

    private static void Tap(FeedItem item)
    {
        item.OnPointerClick(new PointerEventData(null));
    }

    private void DragPanelTo(float mouseY)
    {
        // The button is pressed at y 100 before StartDrag and held while the mouse moves to mouseY
        // for one frame. After StopDrag and release, half a second lets the panel settle.
        Host.SetMouse(new Vector2(500, 100), true);
        _feed.StartDrag();
        Host.SetMouse(new Vector2(500, mouseY), true);
        Host.Step();
        _feed.StopDrag();
        Host.SetMouse(new Vector2(500, mouseY), false);
        Host.Run(0.5f);
    }

    [Fact]
    public void FeedLoadsProfileEntriesDismissesRestoresAndOpensMedia()
    {
        // For these prefs the entry request must carry face_oval and skin_dark, plus
        // eye_shape_almond and eye_color_blue, which no pref here sets.
        PlayerPrefs.SetInt("face_shape", 1);
        PlayerPrefs.SetInt("skin_tone", 3);
        PlayerPrefs.SetInt("firstTimeTip", 1);
        PlayerPrefs.Save();
        BuildFeed();
        Assert.True(StepUntil(() => Loaded(8)));
        Assert.Contains(_requests, line => line.StartsWith("GET /api/entry/list?filters=face_oval,skin_dark,eye_shape_almond,eye_color_blue&time="));
        FeedItem[] items = ShownItems();
        Assert.Equal(8, items.Length);
        Assert.All(items, item => Assert.Contains(item._data.mediaType, new[] { "video", "image" }));
        Assert.Contains(items, item => item._data.id == 5);
        // This profile's list must include id 5 and leave out ids 3 and 4.
        Assert.DoesNotContain(items, item => item._data.id == 3 || item._data.id == 4);
        Assert.All(items, item => Assert.Same(item._spriteImage, Get<Image>(item, "_thumbnail").sprite));
        Assert.False(_loading.gameObject.activeSelf);

        // The swipe happens in maximized mode. The dismissed id is stored in DeletedFeedIds and is
        // still hidden after the next launch.
        Assert.True(_feed.OpenToMaximizeMode());
        int dismissed = items[2]._data.id;
        Swipe(items[2], 300);
        Host.Step();
        Assert.Equal(dismissed.ToString(), PlayerPrefs.GetString("DeletedFeedIds"));
        Assert.Equal(7, ShownItems().Length);

        NewSession();
        BuildFeed();
        Assert.True(StepUntil(() => Loaded(8)));
        Assert.DoesNotContain(ShownItems(), item => item._data.id == dismissed);

        // RestoreFeeds clears DeletedFeedIds and reloads, bringing the list to nine with the
        // dismissed entry back.
        _feed.RestoreFeeds();
        Host.Run(0.2f);
        Assert.True(StepUntil(() => Loaded(9)));
        Assert.Equal("", PlayerPrefs.GetString("DeletedFeedIds"));
        items = ShownItems();
        Assert.Equal(9, items.Length);
        Assert.Contains(items, item => item._data.id == dismissed);

        FeedItem image = items.First(item => item._type == FeedItem.Type.pic);
        Tap(image);
        Assert.True(_viewer.gameObject.activeSelf);
        Assert.Same(image._spriteImage, Get<Image>(_viewer, "_image").sprite);
        _viewer.HideImage();
        // The viewer is deactivated some time after HideImage; 1.5 s is allowed for that.
        Host.Run(1.5f);
        Assert.False(_viewer.gameObject.activeSelf);

        _feed.gameObject.SetActive(true);
        FeedItem video = items.First(item => item._type == FeedItem.Type.movie);
        Tap(video);
        Assert.True(_video.gameObject.activeSelf);
        Assert.True(_video.GetIsOpen());
        // The player gets the item's media URL unchanged, still naming media.example, and the
        // prepared clip must last 1 s.
        Assert.Equal(video._data.media, _video.Player.url);
        Assert.StartsWith("https://media.example/media/", _video.Player.url);
        Assert.True(StepUntil(() => _video.Player.isPrepared));
        Assert.Equal(1f, _video.VideoDurationInSeconds);

        RectTransform plane = _video._videoPlane;
        // Landscape, whether from ChangeMode or from turning the device, shrinks the close button
        // to 0.7. Returning to portrait must restore scale 1 and the plane's recorded size and
        // position.
        Vector2[] portrait = { plane.sizeDelta, plane.anchoredPosition };
        _video.ChangeMode();
        Host.Run(0.5f);
        Assert.Equal(0.7f, _video._closeButton.localScale.x, 3);
        _video.ChangeMode();
        Host.SetDeviceOrientation(DeviceOrientation.LandscapeLeft);
        Host.Run(0.5f);
        Assert.Equal(0.7f, _video._closeButton.localScale.x, 3);
        Host.SetDeviceOrientation(DeviceOrientation.Portrait);
        Host.Run(0.5f);
        Assert.Equal(1f, _video._closeButton.localScale.x, 3);
        Assert.Equal(portrait, new[] { plane.sizeDelta, plane.anchoredPosition });
    }

    [Fact]
    public void UnreachableServerShowsFailedState()
    {
        // The server is started and disposed to get a URL with nothing listening. The request then
        // fails, the failed state shows inside the loading panel, and no items are created.
        WebServicesServer closed = new WebServicesServer();
        closed.Start(0);
        string url = closed.BaseUrl;
        closed.Dispose();
        Host.HostMap = "content.example,media.example=" + url;
        BuildFeed();
        Assert.True(StepUntil(() => _failed.activeInHierarchy));
        Assert.True(_loading.gameObject.activeSelf);
        Assert.Empty(_feed._feedItemList);
    }

    [Fact]
    public void LaterSessionPlacesUnlockedEntryFirstOnce()
    {
        // Starting from a stored limit of 8, this launch raises the pref to 9 and shows id 11
        // first.
        PlayerPrefs.SetInt("MaxItemsToShow", 8);
        PlayerPrefs.SetInt("firstTimeTip", 1);
        PlayerPrefs.Save();
        BuildFeed();
        Assert.True(StepUntil(() => Loaded(9)));
        Assert.Equal(9, PlayerPrefs.GetInt("MaxItemsToShow"));
        Assert.Equal(new[] { 11, 1, 2, 3, 6, 7, 8, 9, 10 }, ShownItems().Select(item => item._data.id));

        // Unlike NewSession, only Host and FirstOpen are reset, so MaxItemToShowOnThisSession and
        // DeleteActive carry over. The limit stays at 9, and id 11 moves to the end, since it is
        // placed first only once.
        Host.Reset();
        Host.HostMap = "content.example,media.example=" + _server.BaseUrl;
        FeedController.FirstOpen = true;
        BuildFeed();
        Assert.True(StepUntil(() => Loaded(9)));
        Assert.Equal(9, PlayerPrefs.GetInt("MaxItemsToShow"));
        Assert.Equal(new[] { 1, 2, 3, 6, 7, 8, 9, 10, 11 }, ShownItems().Select(item => item._data.id));
    }

    [Fact]
    public void DragMovesPanelBetweenClosedItemAndMaximized()
    {
        BuildFeed();
        // Without the tip pref, eight items load and the panel rests at −600. A drag to 1000 only
        // reaches openItem and leaves deletion off.
        Assert.True(StepUntil(() => Loaded(8)));
        Host.Run(0.5f);
        Assert.Equal(-600f, _feed.transform.localPosition.y, 1);
        DragPanelTo(1000);
        Assert.Equal(FeedController.States.openItem, Get<FeedController.States>(_feed, "CurrentState"));
        Assert.False(FeedController.DeleteActive);

        NewSession();
        PlayerPrefs.SetInt("firstTimeTip", 1);
        // With the tip pref set, nine items load. A drag to 300 stops at −700 in openItem. A drag
        // to 1000 reaches 0 in maximized mode and turns on deletion, the close button and
        // scrolling.
        BuildFeed();
        Assert.True(StepUntil(() => Loaded(9)));
        Host.Run(0.5f);
        DragPanelTo(300);
        Assert.Equal(FeedController.States.openItem, Get<FeedController.States>(_feed, "CurrentState"));
        Assert.Equal(-700f, _feed.transform.localPosition.y, 1);

        DragPanelTo(1000);
        Assert.Equal(FeedController.States.maximized, Get<FeedController.States>(_feed, "CurrentState"));
        Assert.Equal(0f, _feed.transform.localPosition.y, 1);
        Assert.True(FeedController.DeleteActive);
        Assert.True(_closeButton.activeSelf);
        Assert.True(_feed._scrollRect.enabled);

        FeedItem item = ShownItems()[0];
        // A 150 swipe does not dismiss: all nine items remain, and the panel returns to x 0.
        Swipe(item, 150);
        Assert.Equal(9, ShownItems().Length);
        Assert.Equal(0f, item.thisPanelRectTransform.anchoredPosition.x, 1);

        // Moving the scroll content to −200 drops the feed back to openItem on the next frame,
        // with deletion and the close button off.
        _container.localPosition = new Vector3(0, -200, 0);
        Host.Step();
        Assert.Equal(FeedController.States.openItem, Get<FeedController.States>(_feed, "CurrentState"));
        Assert.False(FeedController.DeleteActive);
        Assert.False(_closeButton.activeSelf);

        // After ClosePanel and 0.5 s, the panel must be inactive at −900 in the close state.
        _feed.ClosePanel();
        Host.Run(0.5f);
        Assert.Equal(FeedController.States.close, Get<FeedController.States>(_feed, "CurrentState"));
        Assert.False(_feed.gameObject.activeSelf);
        Assert.Equal(-900f, _feed.transform.localPosition.y, 1);
    }

    [Fact]
    public void FirstRunTipsShowInTurnAndUnlockFeedWhenDone()
    {
        // With no tip pref, the tips appear and the pref becomes 1 at once. The feed stays locked,
        // so a tap opens no media.
        BuildFeed();
        Assert.True(StepUntil(() => _tips.gameObject.activeSelf));
        Assert.Equal(1, PlayerPrefs.GetInt("firstTimeTip"));
        Assert.False(_feed.OpenAvailable);
        Tap(ShownItems()[0]);
        Assert.False(_video.gameObject.activeSelf || _viewer.gameObject.activeSelf);
        GameObject cancel = Get<GameObject>(_tips, "_cancelButton");

        // After CancelTip, the first tip appears between 1.9 and 2.1 s later, together with the
        // cancel button. Five seconds on, it gives way to the second tip, and the menu opens.
        _tips.CancelTip();
        Host.Run(1.9f);
        Assert.False(_tips._tipList[0].activeSelf);
        Host.Run(0.2f);
        Assert.True(_tips._tipList[0].activeSelf);
        Assert.False(_tips._tipList[1].activeSelf);
        Assert.True(cancel.activeSelf);
        Host.Run(5f);
        Assert.False(_tips._tipList[0].activeSelf);
        Assert.True(_tips._tipList[1].activeSelf);
        Assert.True(_menu.IsOpen);

        // Cancelling the second tip closes the menu and shows the third tip at once. The cancel
        // button is gone by 4.9 s, and the feed unlocks only when the third tip hides, between 4.9
        // and 5.1 s.
        _tips.CancelTip();
        Assert.False(_menu.IsOpen);
        Assert.True(_tips._tipList[2].activeSelf);
        Host.Run(4.9f);
        Assert.False(cancel.activeSelf);
        Assert.False(_feed.OpenAvailable);
        Host.Run(0.2f);
        Assert.False(_tips._tipList[2].activeSelf);
        Assert.True(_feed.OpenAvailable);

        // Setting the pref back to 0 brings the tips back on the next launch; Cancel, unlike
        // CancelTip, unlocks the feed at once.
        PlayerPrefs.SetInt("firstTimeTip", 0);
        PlayerPrefs.Save();
        NewSession();
        BuildFeed();
        Assert.True(StepUntil(() => _tips.gameObject.activeSelf));
        _tips.Cancel();
        Assert.True(_feed.OpenAvailable);

        NewSession();
        BuildFeed();
        Assert.True(StepUntil(() => Loaded(10)));
        Host.Step();
        // This uses == rather than Assert.Null, because Unity's overloaded == reports a destroyed
        // object as null. On this launch the tips object is gone and the feed opens with ten
        // items.
        Assert.True(_tips == null);
        Assert.True(_feed.OpenAvailable);
    }
}
