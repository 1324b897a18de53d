/*
 * Drives a slide-up panel of media feed entries. Start reads a growing item cap and the deleted
 * ids from PlayerPrefs, then requests the entry list. The success callback deserializes it with
 * Json.NET and builds one FeedItem per video or image entry. The panel tweens with DOTween between
 * closed, item and maximized positions, either by a drag (StartDrag, Update, StopDrag) or by
 * direct calls, and CurrentState decides where a released drag snaps. Items call back on drag
 * start, selection and deletion: deletions are persisted as a comma-joined id list, and selection
 * hands the entry to the media player and closes the panel. The static fields keep their values
 * across instances for the whole process.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System.Linq;

public class FeedController : MonoBehaviour 
{
    [SerializeField]
    private LoadingPanel _loadingPanel;
    [SerializeField]
    private TipController _tipController;
    [SerializeField]
    private GameObject _arrowImage;

    /// <summary>
    /// Held in CurrentState; StopDrag uses it to choose the snap target, and Update uses it to
    /// auto-collapse from maximized.
    /// </summary>
    public enum States
    {
        close = 0,
        openItem = 1,
        maximized = 2,
        videoplayer = 3,
    }

    public System.Action OnStartDrag;
    public System.Action OnFeedClose;

    [SerializeField] private CloseButtonPanel _closeButtonPanel;
    [SerializeField] private GameObject ButtonDrag;
    [SerializeField] private RectTransform panelRectTransform;
    public Vector3 panelInitDragPos;
    public Vector3 paneFinalPos;
    public Vector3 dragOffSet;
    public Vector3 MouseInitPos;
    /// <summary>
    /// Of these four transforms only localPosition.y is read, as drag thresholds and as tween
    /// targets for the panel.
    /// </summary>
    [SerializeField] private RectTransform limitYToOpenItemFeed;
    [SerializeField] private RectTransform limitYToOpenItem;
    [SerializeField] private RectTransform limitYToMaximize;
    [SerializeField] private RectTransform maximizePos;

    //data
    [SerializeField] private RequestBase _requestBase;
    private FeedData _feedData;
    [SerializeField] private GameObject _preloader;
    [SerializeField] private Transform _prefabItem;
    [SerializeField] private Transform _prefabItemImage;
    [SerializeField] private RectTransform _itemContainer;
    [SerializeField] public ScrollRect _scrollRect;
    private const string URL_PUBLIC_SERVER = "https://content-staging.example/api/entry/list";
    private const string URL_PRODUCTION_SERVER = "https://content.example/api/entry/list";
    private const string URL_STAGING_SERVER = "https://content-staging.example/api/entry/list";

    /// <summary>
    /// Every created item is added both here and to _feedItemList, but only _feedItemList loses
    /// entries on delete and is cleared on restore.
    /// </summary>
    [SerializeField] private List<FeedItem> _itemList = new List<FeedItem>();
    public ImagesDownloader _imageDownloader;

    public List<Sprite> _thumbailSpriteList = new List<Sprite>();
    public List<FeedItem> _feedItemList = new List<FeedItem>();

    //panel state
    private Vector3 panelInitClosedPos;
    private States CurrentState;
    [SerializeField] private CanvasGroup _feedsCanvasGroup;

    //video player
    [SerializeField] private MediaPlayerController _videoPlayerController;
    [SerializeField] private GameObject _videoPlayerGO;	

    /// <summary>
    /// While true, the bounce timer is not started, and the first OpenToItemMode targets
    /// limitYToOpenItemFeed and then clears this flag.
    /// </summary>
    public static bool FirstOpen = true;
    private Vector3 _containerInitPos;

    /// <summary>
    /// Set true only by OpenToMaximizeMode; every close, hide or item-mode call sets it back to
    /// false.
    /// </summary>
    public static bool DeleteActive;

    //scroll content
    public RectTransform viewPortRect;
    private Vector2 viewPortInitPos;
    private Rect _feedItemRectSize;

    private Vector2 _viewPortCurrentPos;

    //no items message
    public GameObject _noFeedsItemMessage;

    /// <summary>
    /// Handle of the pending DelayToBounce coroutine, kept so StopIdleTimeToBounce can cancel it.
    /// </summary>
    private Coroutine lastRoutine;

    /// <summary>
    /// Ids of entries the user removed; CreateFeedItem skips them, and they are persisted under
    /// DELETE_FEED_IDS_KEY as a comma-joined string.
    /// </summary>
    private List<int> deletedFeedsIdList;
    private string DELETE_FEED_IDS_KEY= "DeletedFeedIds";

    //notification item
    public static int MaxItemToShowOnThisSession = 0;
    private int MaxItemsToShow = 8;
    public static Datum _currentVideoData;
    /// <summary>
    /// Set in Start when a new cap applies; cleared once the extra notification entry has been
    /// placed at the top of the list.
    /// </summary>
    private bool ShowNotificationItem = false;
    public bool OpenAvailable = false;

    public System.Action OnMediaPlayerOpen;
    public System.Action OnMediaPlayerClose;

    private int totalVideos = 0;
    private int totalImages = 0;
    /// <summary>
    /// Trailing placeholder item appended after the real items; PopulateFeedItems destroys the
    /// previous one first, so at most one exists.
    /// </summary>
    private RectTransform _feedItemDummy;

    /// <summary>
    /// Worked case for the cap: when nothing is stored, the cap is 8 and 8 is stored. When 8 is
    /// stored and this is the first Start of the process, the session value becomes 8,
    /// MaxItemsToShow becomes 9, 9 is stored and reported. A later Start in the same process just
    /// reads 9.
    /// </summary>
    void Start ()
    {
        // The panel stays invisible until a successful response fades it in.
        _feedsCanvasGroup.alpha = 0;

        _loadingPanel.Hide();

        if(PlayerPrefs.GetInt("MaxItemsToShow") == 0)
        {
            ShowNotificationItem = true;
            MaxItemToShowOnThisSession = MaxItemsToShow;

            PlayerPrefs.SetInt("MaxItemsToShow",MaxItemsToShow);
            PlayerPrefs.Save();
        }
        else if(MaxItemToShowOnThisSession==0)
        {
            ShowNotificationItem = true;
            MaxItemToShowOnThisSession = PlayerPrefs.GetInt("MaxItemsToShow");

            MaxItemsToShow = PlayerPrefs.GetInt("MaxItemsToShow") + 1; 

            PlayerPrefs.SetInt("MaxItemsToShow",MaxItemsToShow);
            PlayerPrefs.Save();

            AnalyticsWrapper.ReportInAppContentNotification(MaxItemsToShow);

        }
        else
        {
            MaxItemsToShow = PlayerPrefs.GetInt("MaxItemsToShow");
        }

        var str = PlayerPrefs.GetString(DELETE_FEED_IDS_KEY);

        if(string.IsNullOrEmpty(str)) 
        {
            deletedFeedsIdList = new List<int>();
        }
        else
        {
            // Parses the form written by GetStringFromList, so "3,7" becomes [3, 7].
            deletedFeedsIdList = new List<int>(System.Array.ConvertAll(str.Split(','), int.Parse));
        }
        

        // These initial positions are the return targets for every later tween, so they must be
        // captured before RequestData can trigger one.
        viewPortInitPos = viewPortRect.localPosition;
        _viewPortCurrentPos = viewPortInitPos;

        CurrentState = States.close;
        panelRectTransform = GetComponent<RectTransform>();
        panelInitClosedPos = panelRectTransform.localPosition;

        _containerInitPos = _itemContainer.localPosition;

        RequestData();
    }

    /// <summary>
    /// Fades the panel out and stops it taking input, while leaving it in item mode and its
    /// GameObject active.
    /// </summary>
    public void HideFeeds()
    {
        if(OnFeedClose != null)
        {
            OnFeedClose();
        }

        StopIdleTimeToBounce();
        OpenToItemMode();

        CurrentState = States.openItem;

        _closeButtonPanel.Hide();

        _feedsCanvasGroup.interactable = false;
        _feedsCanvasGroup.blocksRaycasts = false;

        _feedsCanvasGroup.DOFade(0, 0.5f);
    }

    public void VolumeUp()
    {

    }

    public void VolumeDown()
    {

    }

    /// <summary>
    /// Unlike ShowFeeds, also hides the arrow and sets the state to maximized without moving the
    /// panel; both do nothing while the media player is open.
    /// </summary>
    public void OpenFeeds()
    {
        
        if(_videoPlayerController.GetIsOpen())
        {
            return;
        }

        _arrowImage.SetActive(false);

        // The idle bounce is only scheduled after the first item-mode opening has cleared
        // FirstOpen.
        if(!FirstOpen)
            IdleTimeToBounceContainer();

        _feedsCanvasGroup.interactable = true;
        _feedsCanvasGroup.blocksRaycasts = true;

        _feedsCanvasGroup.DOFade(1, 0.5f);  

        CurrentState = States.maximized;
    }

    public void ShowFeeds()
    {
        if(_videoPlayerController.GetIsOpen())
        {
            return;
        }

        if(!FirstOpen)
            IdleTimeToBounceContainer();

        _feedsCanvasGroup.interactable = true;
        _feedsCanvasGroup.blocksRaycasts = true;

        _feedsCanvasGroup.DOFade(1, 0.5f);  
    }

    /// <summary>
    /// The query carries four profile values looked up from PlayerPrefs indices, plus the current
    /// Unix time in whole seconds. Both handlers are subscribed before Send, and each handler
    /// unsubscribes both, so one response is handled per call.
    /// </summary>
    public void RequestData()
    {
        _loadingPanel.SetLoadingState();
        _preloader.SetActive(false);
        
        //face shape
        var _faceShapeToSend = AppData.GetFaceShapeToSendByIndex(PlayerPrefs.GetInt("face_shape"));

        //skin tone
        var _skinToneToSend = AppData.GetSkinToneToSendByIndex(PlayerPrefs.GetInt("skin_tone"));

        //eye shape
        var _eyeShapeToSend = AppData.GetEyeShapeToSendByIndex(PlayerPrefs.GetInt("eye_shape"));

        //eye color
        var _eyeColorToSend = AppData.GetEyesColorToSendByIndex(PlayerPrefs.GetInt("eye_color"));

        //time
        int secondsFromEpoch = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;

        var param = "?filters=" + _faceShapeToSend + "," + _skinToneToSend + "," + _eyeShapeToSend + "," + _eyeColorToSend + "&time=" + secondsFromEpoch.ToString(); 

        var url = URL_PRODUCTION_SERVER + param;
        Debug.Log("Request URL:" + url);

        WWWRequestInfo _info = new WWWRequestInfo(WWWRequestInfo.MethodType.GET, url);
        _requestBase.OnResponseSuccess += OnDataRequestSuccess;
        _requestBase.OnResponseError += OnDataRequestError;
        _requestBase.Send(_info);
    }

    /// <summary>
    /// OpenAvailable becomes true only when a tip controller exists and StartTips returns false;
    /// until then drags, selection and maximizing are refused.
    /// </summary>
    private void OnDataRequestSuccess(string _stringData)
    {
        if(_tipController != null)
        {
            _tipController.gameObject.SetActive(true);
            if(!_tipController.StartTips())
            {
                OpenAvailable = true;
            }    
        }
        
        
        _preloader.SetActive(false);

        // A parse failure, or any exception thrown while populating, is caught here and shown as a
        // load failure. The handler unsubscription below runs in both cases.
        try
        {
            _feedData = JsonConvert.DeserializeObject<FeedData>(_stringData);
            _feedsCanvasGroup.DOFade(1, 0.5f); 
            
            _loadingPanel.Hide();
            PopulateFeedItems();

            OpenToItemMode();
        }
        catch
        {
            _loadingPanel.SetFailedToLoad();
        }
        
        _requestBase.OnResponseSuccess -= OnDataRequestSuccess;
        _requestBase.OnResponseError -= OnDataRequestError;
    }

    private void OnDataRequestError(string _stringData)
    {
        _loadingPanel.SetFailedToLoad();

        if(_tipController != null)
        {
            _tipController.gameObject.SetActive(false);
        }
        _preloader.SetActive(false);

        _requestBase.OnResponseSuccess -= OnDataRequestSuccess;
        _requestBase.OnResponseError -= OnDataRequestError;
        
    }

    /// <summary>
    /// Worked case: with 10 entries, MaxItemsToShow 9, two deleted ids and the notification flag
    /// set, the limit is 7. On i == 0, entry 9 (the first one past the old cap) is created at index
    /// 0, and then entries from 0 onward fill the list until 7 items exist.
    /// </summary>
    private void PopulateFeedItems()
    {
        if(_feedData.data == null)
        {
            Debug.Log("--------------No data!");
            return;
        }

        // Lowers the stored cap to the feed length, so the next process's +1 starts from at most
        // the number of entries; the in-memory cap is unchanged for this session.
        if(MaxItemsToShow >= _feedData.data.Count)
        {
            PlayerPrefs.SetInt("MaxItemsToShow",_feedData.data.Count);
            PlayerPrefs.Save();
        }

        if(_feedItemDummy != null)
        {
            Destroy(_feedItemDummy.gameObject);
        }

        _noFeedsItemMessage.SetActive(false);

        _imageDownloader.Clear();

        var count = 0;
        totalVideos = 0;

        // Every stored deleted id lowers the limit, whether or not that id is in this response.
        var currentMaxItemToShow = MaxItemsToShow - deletedFeedsIdList.Count;

        if(currentMaxItemToShow >= _feedData.data.Count)
        {
            currentMaxItemToShow = _feedData.data.Count;
        }

        for (int i = 0; i < _feedData.data.Count; i++)
        {
            if(count >= currentMaxItemToShow)
            {
                break;
            }

            // If the entry at MaxItemsToShow is deleted or of another media type, CreateFeedItem
            // returns null and the flag stays set for a later populate.
            if(ShowNotificationItem)
            {
                if(i == 0)
                {
                    if(MaxItemsToShow < _feedData.data.Count)
                    {
                        if(CreateFeedItem(_feedData.data[MaxItemsToShow] , count) != null)
                        {
                            count++;	
                            ShowNotificationItem = false;
                        }
                    }
                }
            }

            if(CreateFeedItem(_feedData.data[i],count)!= null)
            {
                count++;
            }
        }

        AnalyticsWrapper.ReportVideoNotification(totalVideos);

        // The dummy uses the video prefab with its FeedItem disabled, and it is parented last so
        // it sits after the real items. Thumbnail downloads start once, after all of them are
        // queued.
        if(_feedItemList.Count > 0)
        {
            _imageDownloader.DownloadImages();

            var dummyItem = Instantiate(_prefabItem, new Vector3(), Quaternion.identity)as RectTransform;
            _feedItemDummy = dummyItem;
            dummyItem.SetParent(_itemContainer, false);
            var dummyFeedItem = dummyItem.GetComponent<FeedItem>();
            dummyFeedItem.SetDummy();

            dummyFeedItem.enabled = false;
        }
        

        updatetUI();
    }

    /// <summary>
    /// Returns null for media types other than video and image, and for deleted ids. Otherwise it
    /// instantiates the prefab matching the type, parents it without keeping world position, wires
    /// the callbacks and queues its thumbnail. The selection handler is added with +=, while the
    /// other callbacks are assigned.
    /// </summary>
    private FeedItem CreateFeedItem(Datum _itemData, int _index)
    {
        if(_itemData.mediaType == "video" || _itemData.mediaType == "image")
        {
            if(!deletedFeedsIdList.Contains(_itemData.id))
            {
                RectTransform itemGO;

                if(_itemData.mediaType == "video")
                {
                    totalVideos++;
                    itemGO = Instantiate(_prefabItem, new Vector3(), Quaternion.identity)as RectTransform;
                }
                else
                {
                    totalImages++;
                    itemGO = Instantiate(_prefabItemImage, new Vector3(), Quaternion.identity)as RectTransform;
                }

                
                    
                itemGO.SetParent(_itemContainer, false);
                var feedItem = itemGO.GetComponent<FeedItem>();
                feedItem._scrollRect = _scrollRect;
                feedItem.SetData(_itemData);
                feedItem.OnDestroyAction = OnItemDestroyed;
                feedItem.OnSelectedPressedAction += OnItemSelected;
                feedItem.OnStartDrag = OnStartDragItem;
                feedItem._index = _index;
                feedItem.SetImageDownloader(_imageDownloader);
                feedItem._feedController = this;
                // Overwritten per item, so it holds the rect of the most recently created item.
                _feedItemRectSize = feedItem.thisPanelRectTransform.rect;

                _feedItemList.Add(feedItem);

                _itemList.Add(feedItem);

                
                    
                _imageDownloader.AddImageToDownload(_itemData.thumbnail, "none");

                return feedItem;
            }
            
        }

        return null;
    }

    /// <summary>
    /// Takes the tail of the list rather than the head: with 10 entries and a limit of 6, i starts
    /// at 4 and stops after six created items or the end of the list. It adds no notification
    /// entry, and it does not reset totalVideos.
    /// </summary>
    private void PopulateFeedItemsOld()
    {
        if(_feedData.data == null)
        {
            Debug.Log("--------------No data!");
            return;
        }

        if(_feedItemDummy != null)
        {
            Destroy(_feedItemDummy.gameObject);
        }

        _noFeedsItemMessage.SetActive(false);

        _imageDownloader.Clear();

        var count = 0;

        var currentMaxItemToShow = MaxItemsToShow - deletedFeedsIdList.Count;
        if(currentMaxItemToShow >= _feedData.data.Count)
        {
            currentMaxItemToShow = _feedData.data.Count;
        }

        var i = _feedData.data.Count - currentMaxItemToShow;

        for (; i < _feedData.data.Count; i++)
        {
            if(count >= currentMaxItemToShow)
            {
                break;
            }
            
            if(_feedData.data[i].mediaType == "video" || _feedData.data[i].mediaType == "image")
            {   
                if(!deletedFeedsIdList.Contains(_feedData.data[i].id))
                {   
                    RectTransform itemGO;

                    if(_feedData.data[i].mediaType == "video")
                    {
                        totalVideos++;
                        itemGO = Instantiate(_prefabItem, new Vector3(), Quaternion.identity)as RectTransform;
                    }
                    else
                    {
                        totalImages++;
                        itemGO = Instantiate(_prefabItemImage, new Vector3(), Quaternion.identity)as RectTransform;
                    }
                    
                    itemGO.SetParent(_itemContainer, false);
                    var feedItem = itemGO.GetComponent<FeedItem>();
                    feedItem._scrollRect = _scrollRect;
                    feedItem.SetData(_feedData.data[i]);
                    feedItem.OnDestroyAction = OnItemDestroyed;
                    feedItem.OnSelectedPressedAction += OnItemSelected;
                    feedItem.OnStartDrag = OnStartDragItem;
                    feedItem._index = count;

                    feedItem.SetImageDownloader(_imageDownloader);
                    feedItem._feedController = this;
                    _feedItemRectSize = feedItem.thisPanelRectTransform.rect;

                    _feedItemList.Add(feedItem);

                    _itemList.Add(feedItem);

                    
                    _imageDownloader.AddImageToDownload(_feedData.data[i].thumbnail, "none");

                    count++;
                }
            }
        }

        AnalyticsWrapper.ReportVideoNotification(totalVideos);

        if(_feedItemList.Count > 0)
        {
            _imageDownloader.DownloadImages();

            var dummyItem = Instantiate(_prefabItem, new Vector3(), Quaternion.identity)as RectTransform;
            _feedItemDummy = dummyItem;
            dummyItem.SetParent(_itemContainer, false);
            var dummyFeedItem = dummyItem.GetComponent<FeedItem>();
            dummyFeedItem.SetDummy();

            dummyFeedItem.enabled = false;
        }
        

        updatetUI();
    }

    /// <summary>
    /// Returns every item except the dragged one to its initial state, so at most one item is
    /// displaced at a time.
    /// </summary>
    private void OnStartDragItem(FeedItem _feedItem)
    {
        for (int i = 0; i < _feedItemList.Count; i++)
        {
            if(_feedItemList[i]!=_feedItem)
            {
                _feedItemList[i].SetInitState();
            }
        }
    }

    private void SetItemsToInitState()
    {
         for (int i = 0; i < _feedItemList.Count; i++)
         {
            _feedItemList[i].SetInitState();
         }
        
    }

    /// <summary>
    /// Removes only the first matching reference, from _feedItemList alone. The persisted string is
    /// then rewritten from the whole id list.
    /// </summary>
    private void OnItemDestroyed(FeedItem _feedItem)
    {
        for (int i = 0; i < _feedItemList.Count; i++)
        {
            if(_feedItemList[i] == _feedItem)
            {
                _feedItemList.RemoveAt(i);
                break;
            }
        }

        deletedFeedsIdList.Add(_feedItem._data.id);

        PlayerPrefs.SetString(DELETE_FEED_IDS_KEY,GetStringFromList(deletedFeedsIdList));
        PlayerPrefs.Save();

        updatetUI();
    }

    /// <summary>
    /// Joins the ids without a trailing comma: [3, 7] gives "3,7", and an empty list gives an empty
    /// string, which Start reads back as an empty list.
    /// </summary>
    private string GetStringFromList(List<int> _list)
    {
        string _str = string.Empty;

        for (int i = 0; i < _list.Count; i++)
        {
            if(i == _list.Count -1)
            {
                _str += _list[i];
            }
            else
            {
                _str += _list[i] + ",";
            }
        }

        return _str;
    }

    /// <summary>
    /// The empty message shows only when no items remain. At four or more items, the viewport is
    /// also snapped back to its initial position.
    /// </summary>
    private void updatetUI()
    {
        int visibleItemsMax = 4;

        if(_feedItemList.Count == 0)
        {
            _noFeedsItemMessage.SetActive(true);
        }
        else
        {
            if(_feedItemList.Count < visibleItemsMax)
            {
                _noFeedsItemMessage.SetActive(false);
            }
            else
            {
                _noFeedsItemMessage.SetActive(false);
                viewPortRect.localPosition = viewPortInitPos;
            }
        }
    }

    /// <summary>
    /// Ignored until OpenAvailable is set. A movie stores its data in the static _currentVideoData
    /// and plays its media; a picture is reported and its sprite is shown. ClosePanel then runs,
    /// which deactivates this GameObject once the container tween finishes.
    /// </summary>
    private void OnItemSelected(FeedItem _item)
    {
        if(!OpenAvailable)
        {
            return;
        }

        if(OnMediaPlayerOpen != null)
        {
            OnMediaPlayerOpen();
        }
        _videoPlayerGO.SetActive(true);
        _videoPlayerController.OnClose = OnMediaPlayerCloseInternal;

        StopIdleTimeToBounce();

        if(_item._type == FeedItem.Type.movie)
        {
            _currentVideoData = _item._data;
            _videoPlayerController.PlayVideo(_item._data.media);
        }
        else if(_item._type == FeedItem.Type.pic)
        {
            AnalyticsWrapper.ReportImageView(_item._data.id.ToString(),_item._data.title);
            _videoPlayerController.ShowPic(_item._spriteImage);
        }
        

        ClosePanel();
    }

    private void OnMediaPlayerCloseInternal()
    {
        if(OnMediaPlayerClose != null)
        {
            OnMediaPlayerClose();
        }
    }

    private bool IsDragging = false;

    /// <summary>
    /// A second call during a drag is ignored. The recorded panel and mouse positions are the
    /// origin from which Update computes the offset each frame.
    /// </summary>
    public void StartDrag()
    {
        if(!OpenAvailable)
        {
            return;
        }

        if(IsDragging)
        {
            return;
        }

        if(OnStartDrag!=null)
        {
            OnStartDrag();
        }

        StopIdleTimeToBounce();
        dragOffSet = new Vector3();
        IsDragging = true;
        panelInitDragPos = panelRectTransform.localPosition;
        MouseInitPos = Input.mousePosition;
    }

    /// <summary>
    /// From closed, only a release above the maximize limit opens; otherwise no tween starts. From
    /// item mode, a release above both limits maximizes and anything else re-snaps to item mode.
    /// From maximized, nothing happens. OpenToMaximizeMode can refuse and return false, leaving the
    /// panel where it was dropped.
    /// </summary>
    public void StopDrag()
    {
        if(!IsDragging)
        {
            return;
        }

        IsDragging = false;

        if(CurrentState == States.close)
        {
            if(panelRectTransform.localPosition.y > limitYToMaximize.localPosition.y)
            {
                OpenToMaximizeMode();
            }
        }
        else if(CurrentState == States.openItem)
        {
            if(panelRectTransform.localPosition.y > limitYToOpenItem.localPosition.y &&
                panelRectTransform.localPosition.y < limitYToMaximize.localPosition.y)
            {
                OpenToItemMode();
            }
            else if(panelRectTransform.localPosition.y > limitYToOpenItem.localPosition.y &&
                panelRectTransform.localPosition.y > limitYToMaximize.localPosition.y)
            {
                OpenToMaximizeMode();
            }
            else
            {
                OpenToItemMode();
            }
        }
    }

    /// <summary>
    /// Shares its steps with HidePanel, except that the drag button stays active. The GameObject is
    /// deactivated when the 0.2 s container tween completes, while the panel tween runs 0.3 s.
    /// </summary>
    public void ClosePanel()
    {
        if(OnFeedClose!= null)
        {
            OnFeedClose();
        }

        SetItemsToInitState();
        _scrollRect.enabled = false;
        DeleteActive = false;

        StopIdleTimeToBounce();

        _itemContainer.DOLocalMoveY(_containerInitPos.y,0.2f).OnComplete(OnClosePanelComplete);
        ButtonDrag.SetActive(true);

        _closeButtonPanel.Hide();

        panelRectTransform.DOLocalMoveY(panelInitClosedPos.y, 0.3f);

        CurrentState = States.close;
    }

    /// <summary>
    /// Same as ClosePanel, but the drag button is hidden, so the panel cannot be dragged open again
    /// from it.
    /// </summary>
    public void HidePanel()
    {
        if(OnFeedClose!= null)
        {
            OnFeedClose();
        }

        SetItemsToInitState();
        _scrollRect.enabled = false;

        DeleteActive = false;

        StopIdleTimeToBounce();

        _itemContainer.DOLocalMoveY(_containerInitPos.y,0.2f).OnComplete(OnClosePanelComplete);

        ButtonDrag.SetActive(false);

        _closeButtonPanel.Hide();

        panelRectTransform.DOLocalMoveY(panelInitClosedPos.y, 0.3f);

        CurrentState = States.close;
    }

    private void OnClosePanelComplete()
    {	
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The stored ids are cleared now. The old items are destroyed, the in-memory list cleared and
    /// the items rebuilt one tenth of a second later.
    /// </summary>
    public void RestoreFeeds()
    {
        PlayerPrefs.SetString(DELETE_FEED_IDS_KEY,string.Empty);
        PlayerPrefs.Save();
        _noFeedsItemMessage.SetActive(false);

        StartCoroutine(DelayToRestore());
    }

    IEnumerator DelayToRestore()
    {
        yield return new WaitForSeconds(0.1f);
        deletedFeedsIdList.Clear();
        // Only items still in _feedItemList are destroyed here; the dummy is removed by
        // PopulateFeedItems itself.
        _feedItemList.ForEach(item => Destroy(item.gameObject));
        _feedItemList.Clear();
        PopulateFeedItems();       
    }

    /// <summary>
    /// The target height depends on FirstOpen: the first call uses limitYToOpenItemFeed and clears
    /// the flag, and later calls use limitYToOpenItem.
    /// </summary>
    public void OpenToItemMode()
    {
        _scrollRect.enabled = false;

        if(OnFeedClose!= null)
        {
            OnFeedClose();
        }

        viewPortRect.DOLocalMoveY(viewPortInitPos.y,0.2f);
        DeleteActive = false;
        _arrowImage.SetActive(true);

        ButtonDrag.SetActive(true);

        _closeButtonPanel.Hide();

        _itemContainer.DOLocalMoveY(_containerInitPos.y,0.2f);

        
        if(FirstOpen)
        {
            FirstOpen = false;
            panelRectTransform.DOLocalMoveY(limitYToOpenItemFeed.localPosition.y, 0.3f);
        }
        else
        {
            panelRectTransform.DOLocalMoveY(limitYToOpenItem.localPosition.y, 0.3f);
        }
                    
        CurrentState = States.openItem;
    }

    /// <summary>
    /// After 4 s idle, the panel rises to limitYToOpenItemFeed and then drops back to
    /// limitYToOpenItem, 0.3 s each with OutQuad.
    /// </summary>
    private void IdleTimeToBounceContainer()
    {
        lastRoutine = StartCoroutine(DelayToBounce());
    }

    /// <summary>
    /// DOKill stops every tween on the panel transform, including an open or close tween in
    /// progress, not only the bounce.
    /// </summary>
    void StopIdleTimeToBounce()
    { 
        panelRectTransform.DOKill();

        if(lastRoutine != null)
        {
            StopCoroutine(lastRoutine);
        }   
    }

    IEnumerator DelayToBounce()
    {
        yield return new WaitForSeconds(4f);

        panelRectTransform.DOLocalMoveY(limitYToOpenItemFeed.localPosition.y, 0.3f).SetEase(Ease.OutQuad).OnComplete(OnContentBounceComplete);
    }

    private void OnContentBounceComplete()
    {
         panelRectTransform.DOLocalMoveY(limitYToOpenItem.localPosition.y, 0.3f).SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// Returns false with no side effects while the firstTimeTip pref is 0 or OpenAvailable is
    /// false. Scrolling is enabled only after the 0.3 s move completes.
    /// </summary>
    public bool OpenToMaximizeMode()
    {
        if(PlayerPrefs.GetInt("firstTimeTip") == 0 || !OpenAvailable)
        {
            return false;
        }

        AnalyticsWrapper.ReportFeedOpened();

        viewPortRect.DOLocalMoveY(_viewPortCurrentPos.y,0.2f);

        StopIdleTimeToBounce();

        DeleteActive = true;
        _arrowImage.SetActive(false);

        ButtonDrag.SetActive(false);

        _closeButtonPanel.Show();

        panelRectTransform.DOLocalMoveY(maximizePos.localPosition.y, 0.3f).OnComplete(OnMaximizeAnimationCompleted);

        CurrentState = States.maximized;

        return true;
    }

    private void OnMaximizeAnimationCompleted()
    {
        _scrollRect.enabled = true;
    }

    /// <summary>
    /// The panel follows the vertical mouse delta only. If the mouse starts at y 300 and is now at
    /// 420, the offset is -120 and the panel sits 120 units above its drag origin.
    /// </summary>
    void Update()
    {
        if(IsDragging)
        {
            dragOffSet = MouseInitPos - Input.mousePosition;

            dragOffSet.x = 0;
            panelRectTransform.localPosition = panelInitDragPos - dragOffSet;
        }
        else
        {
            if(CurrentState == States.maximized)
            {

                // In maximized mode, scrolling the container more than 120 units below its start
                // collapses to item mode; for example, a start at 0 and a current y of -130
                // triggers it.
                if(_itemContainer.localPosition.y< _containerInitPos.y - 120)
                {
                    OpenToItemMode();
                }
            }
        }
    }
}
