/*
 * Drives a Unity VideoPlayer shown in a UI panel and tells view code, through events, what the
 * player is doing. Opening plays a URL behind an intro animation. Closing reports how far the view
 * got and plays an outro before the object is turned off. Each frame, Update raises readiness,
 * play/pause and time events, and it watches the device orientation to switch between the portrait
 * layout saved in Awake and a full-canvas landscape layout. Seeking is split across StartSeek and
 * StopSeek, and buffering events bracket the wait for the player's seekCompleted callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using System;
using UnityEngine.UI;

namespace VideoPlayerControls.SeparatedUI
{
    public class VideoPlayerController : MonoBehaviour
    {
        public event Action OnVideoBecameReady;
        public event Action OnVideoEnded;
        public event Action OnUpdatePlayPause;
        /// <summary>
        /// Carries seconds and frame index. Update raises it every frame while the player is
        /// prepared, not being dragged and no jump is pending; DoVideoSeek also raises it once with
        /// the target frame.
        /// </summary>
        public event Action<float, long> OnUpdateTimes;
        public event Action<long> OnUpdateFrameSeek;
        /// <summary>
        /// Raised by OnSeekCompleted, only after DoVideoSeek has raised OnBufferingStarted.
        /// </summary>
        public event Action OnBufferingDone;
        public event Action OnBufferingStarted;

        public RenderTexture _videoRenderTexture;
        public VideoPlayerView _videoPlayerView;
        public RectTransform _closeButton;
        public RectTransform _videoPlane;
        public Canvas _canvas;
        public Action OnClose;
        public DragableUI _dragleableUI;

        [SerializeField] private VideoPlayer _player;
        /// <summary>
        /// VideoReady as it was at the end of the previous Update, so VideoBecameReady fires only
        /// on the frame it turns true.
        /// </summary>
        private bool _wasVideoReady;
        /// <summary>
        /// Pairs the buffering events, so each start is followed by exactly one done.
        /// </summary>
        private bool _isBuffering;
        /// <summary>
        /// Blocks repeated open and close calls, and limits orientation polling to while the panel
        /// is shown.
        /// </summary>
        public bool IsOpen = false;

        private CanvasGroup _canvasGroup;
        private UITransitionAnimation _uitransitionAnimation;
        private RectTransform _rectTransform;
        /// <summary>
        /// The panel's anchoredPosition from Awake, put back on open and in portrait mode.
        /// </summary>
        public Vector3 InitPos;
        private Vector2 initSizeDelta=new Vector2();
        private Vector2 initAnchorMin=new Vector2();
        private Vector2 initAnchorMax=new Vector2();
        private Vector2 _videoPlaneInitAnchoredPos=new Vector2();
        private Vector2 videoPlaneinitAnchorMin= new Vector2();
        private Vector2 videoPlaneinitAnchorMax= new Vector2();
        private Vector2 _videoPlaneInitOffSetMax= new Vector2();
        private Vector3 _localInitPos;
        public WWWRequest wwwRequest;
        private Vector2 InitVideoPlaneSizeDelta;
        private Vector2 initOffsetMin;
        private Vector2 initOffsetMax;
        /// <summary>
        /// Orientation as last classified by Update; Update compares it with the previous value to
        /// spot a turn.
        /// </summary>
        private bool IsPortrait = true;
        private DeviceOrientation LastDeviceOrientation = DeviceOrientation.Portrait;
        /// <summary>
        /// Which layout is applied now. The Set*Mode methods set it, and Update sets it early when
        /// it schedules a delayed switch.
        /// </summary>
        private bool LandScapeMode;
        /// <summary>
        /// -1 means no jump is pending. Any other value is the frame DoVideoSeek jumped to, and it
        /// holds off Update's time events until seekCompleted arrives.
        /// </summary>
        private int _seekFrame = -1;
        /// <summary>
        /// Set when the end of the clip is reached and passed to the analytics report in
        /// CloseVideo.
        /// </summary>
        private bool videoComplete;

        public bool GetIsOpen()
        {
            return IsOpen;
        }

        /// <summary>
        /// Saves the starting layout of the panel and video plane before anything moves them.
        /// SetPortraitMode puts these exact values back, so Awake must run before any layout
        /// switch.
        /// </summary>
        void Awake()
        {
            _videoPlaneInitOffSetMax = _videoPlane.offsetMax;
            InitVideoPlaneSizeDelta = _videoPlane.sizeDelta;
            _videoPlaneInitAnchoredPos = _videoPlane.anchoredPosition;
            videoPlaneinitAnchorMin = _videoPlane.anchorMin;
            videoPlaneinitAnchorMax = _videoPlane.anchorMax;


            _uitransitionAnimation = GetComponent<UITransitionAnimation>();
            _canvasGroup = GetComponent<CanvasGroup>();
            InitPos = GetComponent<RectTransform>().anchoredPosition;
            _rectTransform = GetComponent<RectTransform>();
            initSizeDelta = _rectTransform.sizeDelta;
            _localInitPos = _rectTransform.localPosition;
            initAnchorMin = _rectTransform.anchorMin;
            initAnchorMax = _rectTransform.anchorMax;
            initOffsetMin = _rectTransform.offsetMin;
            initOffsetMax = _rectTransform.offsetMax;

        }

        /// <summary>
        /// Each enable starts in portrait. The loopPointReached subscription here is matched by the
        /// removal in OnDisable, so enable and disable cycles never stack handlers.
        /// </summary>
        void OnEnable()
        {
            LandScapeMode = false;
            IsPortrait = true;
            _player.loopPointReached += NotifyVideoEnd;
        }

        /// <summary>
        /// Does nothing while already open. The plane is hidden and the preloader shown until
        /// prepareCompleted makes the plane opaque. The layout is reset to portrait and the panel
        /// is made clickable before the intro plays.
        /// </summary>
        public void OpenAndPlayVideo(string url)
        {
            if (IsOpen) { return; }

            IsOpen = true;
            videoComplete = false;
            Debug.Log("loading video!!");

            // White with zero alpha keeps the plane invisible, so no stale frame shows while the
            // new URL prepares.
            Color col = Color.white;
            col.a = 0.0f;
            _videoPlayerView._videoPlane.color = col;
            _videoPlayerView._bufferingPreloader.SetActive(true);
            LandScapeMode = false;
            IsPortrait = true;
            GetComponent<RectTransform>().anchoredPosition = InitPos;
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.interactable = true;
            SetPortraitMode();
            _uitransitionAnimation.PlayIntroAnimation(true);

            Player.url = url;
            Player.Play();
            // Removing before adding keeps one handler attached across repeated opens.
            Player.prepareCompleted -= OnPreparedCompled;
            Player.prepareCompleted += OnPreparedCompled;

        }



        /// <summary>
        /// Runs when preparation finishes and makes the plane fully visible.
        /// </summary>
        void OnPreparedCompled(VideoPlayer _videoPlayer)
        {
            _videoPlayerView._videoPlane.color = Color.white;
        }

        // Called when a frame is ready to display.
        void OnFrameReady(VideoPlayer _video, long frameIndex)
        {
            _videoPlayerView._videoPlane.color = Color.white;
            Debug.Log("READY!!");
        }

        public void GetVideoData(string youtubeID)
        {
            Player.url = "https://media.example/data/media/sample_video.mp4";
            Player.Play();
        }

        /// <summary>
        /// A static coroutine that downloads an info page for the id and parses it as a query
        /// string. It then reads a comma-separated stream list and plays the first stream whose
        /// itag is "18" full screen. If the key is missing or nothing matches, it ends without
        /// playing. On Android it waits 0.5 s before ending.
        /// </summary>
        public static IEnumerator DoPlayVideo(string videoId)
        {
            Debug.Log("VIDEO ID: " + videoId);
            string infoUrl = string.Format("https://www.youtube.com/get_video_info?&video_id={0}", videoId);
            WWW www = new WWW(infoUrl);
            yield return www;
            Debug.Log("Response: " + www.text);

            var response = ParseMap(www.text, '&', '=');
            www.Dispose();
            if (response.ContainsKey("url_encoded_fmt_stream_map"))
            {
                var streamList = response["url_encoded_fmt_stream_map"].Split(',');
                foreach (var stream in streamList)
                {
                    var streamMap = ParseMap(stream, '&', '=');
                    if (streamMap.TryGetValue("itag", out var itag) && itag == "18") //18
                    {
                        Handheld.PlayFullScreenMovie(streamMap["url"], Color.black);
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            yield return new WaitForSeconds(0.5f);
                        }
                        yield break;
                    }
                }
            }
        }

        /// <summary>
        /// Splits "a=1&amp;b=x%20y" into {a:"1", b:"x y"}. A part without kvSeparator is skipped;
        /// keys must be unique, since Dictionary.Add throws on a duplicate.
        /// </summary>
        static Dictionary<string, string> ParseMap(string input, char lineSeparator, char kvSeparator)
        {
            var output = new Dictionary<string, string>();
            var parts = input.Split(lineSeparator);
            foreach (var part in parts)
            {
                var idx = part.IndexOf(kvSeparator);
                if (idx < 0)
                {
                    continue;
                }
                // Only the first separator splits the part, so "a=b=c" gives key "a" and value
                // "b=c".
                output.Add(part.Substring(0, idx), WWW.UnEscapeURL(part.Substring(idx + 1)));
            }
            return output;
        }

        private void OnDataRequestSuccess(WWWRequestResponse _requestResponse)
        {
            Debug.Log("REQUEST RESPONSE:");
            Debug.Log(_requestResponse.textData);
            string jsonText = "{ \"data\":" + _requestResponse.textData + "}";
            YouTubeVideoData data = Newtonsoft.Json.JsonConvert.DeserializeObject<YouTubeVideoData>(jsonText);
            Player.url = data.data[2].url;
            Player.Play();
        }

        private void OnDataRequestError(WWWRequestResponse data)
        {
        }

        /// <summary>
        /// Does nothing if the panel is not open. The position is sent in seconds, so frame 900 at
        /// 30 fps is reported as "30". Input is turned off at once so the panel can't be used
        /// during the outro, and the remaining teardown waits for the animation's callback.
        /// </summary>
        public void CloseVideo()
        {
            if (!IsOpen) { return; }

            IsOpen = false;


            float currentPos = (float)_player.frame / _player.frameRate;
            AnalyticsWrapper.ReportVideoView(FeedController._currentVideoData.id.ToString(), FeedController._currentVideoData.title,currentPos.ToString(), videoComplete);

            _canvasGroup.blocksRaycasts = false;
            _canvasGroup.interactable = false;
            
            _uitransitionAnimation.PlayOutroAnimation(() => { OnOutroComplete(); });
        }

        /// <summary>
        /// Runs only after the outro ends. It notifies the MediaPlayerController in the scene,
        /// stops the player and turns the object off, which runs OnDisable.
        /// </summary>
        private void OnOutroComplete()
        {
            FindObjectOfType<MediaPlayerController>().OnCloseComplete();
            Player.Stop();
            this.gameObject.SetActive(false);
            
        }

        /// <summary>
        /// Also drops a pending seekCompleted handler, so a jump still in flight can't change state
        /// after closing.
        /// </summary>
        void OnDisable()
        {
            _player.loopPointReached -= NotifyVideoEnd;
            _player.seekCompleted -= OnSeekCompleted;
        }

        /// <summary>
        /// The order matters: the readiness check reads _wasVideoReady before it is overwritten
        /// below. Time updates pause while the user drags and until a jump completes, so the slider
        /// is not pulled back to the old frame while the player catches up.
        /// </summary>
        private void Update()
        {
         

            if (VideoReady)
            {
                if (!_wasVideoReady)
                {
                    VideoBecameReady();
                }
                if (!IsSeeking && _seekFrame == -1)
                {
                    UpdateTimes(CurrentPositionInSeconds, CurrentPositionInFrames);
                    _seekFrame = -1;
                }
            }
            UpdatePlayPause();
            _wasVideoReady = VideoReady;

            if (IsOpen)
            {
                // An Unknown orientation leaves the layout and both flags as they are.
                if (Input.deviceOrientation != DeviceOrientation.Unknown)
                {
                    bool manualLandscape = false;
                    bool wasPortrait = IsPortrait;

                    // Face up or face down says nothing about the layout, so the wider screen side
                    // decides; for example, 1920x1080 counts as landscape.
                    if (Input.deviceOrientation == DeviceOrientation.FaceUp || Input.deviceOrientation == DeviceOrientation.FaceDown)
                    {
                        if (Screen.width > Screen.height)
                        {
                            manualLandscape = true;
                        }
                    }

                    if (!manualLandscape)
                    {
                        // LandscapeLeft and LandscapeRight land in the else branch. Face up or
                        // face down reach this test only when the screen is not wider than tall,
                        // so they count as portrait.
                        if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown || Input.deviceOrientation == DeviceOrientation.FaceDown || Input.deviceOrientation == DeviceOrientation.FaceUp)
                        {
                            
                            IsPortrait = true;
                        }
                        else
                        {
                            IsPortrait = false;
                        }
                    }
                    else
                    {
                        IsPortrait = false;
                    }

                    // Only a turn of the device changes the layout, so a manual ChangeMode holds.
                    // LandScapeMode flips at once so this branch fires once per turn, while the
                    // layout itself changes 0.2 s later in the coroutine.
                    if (!IsPortrait && wasPortrait && !LandScapeMode)
                    {
                        // Dragging stops at once, before the delayed layout change, and
                        // SetLandScapeMode turns it off again.
                        _dragleableUI.enabled = false;
                        StartCoroutine(DelayToChangeToLandscapet());
                        LandScapeMode = true;
                    }
                    else
                    {
                        if (IsPortrait && !wasPortrait && LandScapeMode)
                        {
                           
                            // Turning back re-enables dragging at once, while the portrait layout
                            // follows 0.2 s later.
                            StartCoroutine(DelayToChangeToPortrait());
                            _dragleableUI.enabled = true;
                            LandScapeMode = false;
                        }
                    }
                }
            }
        }

        IEnumerator DelayToChangeToLandscapet()
        {
            yield return new WaitForSeconds(.2f);
            SetLandScapeMode();
        
        }

        IEnumerator DelayToChangeToPortrait()
        {
            yield return new WaitForSeconds(.2f);
            SetPortraitMode();
        }

        /// <summary>
        /// Toggles based on the current layout flag. The flag is updated inside the Set methods.
        /// </summary>
        public void ChangeMode()
        {
            if (LandScapeMode)
                SetPortraitMode();
            else
                SetLandScapeMode();
        }

        /// <summary>
        /// Stretches the panel over its parent with anchors 0 to 1. The anchoredPosition then keeps
        /// InitPos.x and zero height offset. Controls and the close button shrink while the video
        /// panel grows. Dragging is turned off.
        /// </summary>
        public void SetLandScapeMode()
        {
            _videoPlayerView._controlRect.localScale = new Vector3(0.62f, 0.62f, 0.62f);
            _videoPlayerView._videoPanel.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            _closeButton.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            _dragleableUI.enabled = false;
            Vector2 canvasSize = _canvas.GetComponent<RectTransform>().sizeDelta;

            _rectTransform.localPosition = new Vector3();
            Vector2 pos = new Vector2(InitPos.x, 0);
            _rectTransform.offsetMin = new Vector2(0, 0);
            _rectTransform.offsetMax = new Vector2(1, 1);
            _rectTransform.anchorMax = new Vector2(1, 1);
            _rectTransform.anchorMin = new Vector2(0, 0);
            _rectTransform.anchoredPosition = pos;

            _videoPlane.sizeDelta = new Vector2(_videoPlane.sizeDelta.x, canvasSize.y);
            _videoPlane.offsetMin = new Vector2(0, 0);
            _videoPlane.offsetMax = new Vector2(1, 1);
            _videoPlane.localPosition = new Vector2();
            LandScapeMode = true;
        }
        /// <summary>
        /// Restores the values captured in Awake; sizeDelta is set after the offsets, so it decides
        /// the final size.
        /// </summary>
        public void SetPortraitMode()
        {
            _videoPlayerView._controlRect.localScale = new Vector3(1f, 1f, 1f);
            _videoPlayerView._videoPanel.localScale = new Vector3(1f, 1f, 1f);
            _closeButton.localScale = new Vector3(1, 1, 1);
            Vector2 canvasSize = _canvas.GetComponent<RectTransform>().sizeDelta;
            _dragleableUI.enabled = true;
            _rectTransform.anchoredPosition = InitPos;
            _rectTransform.offsetMin = initOffsetMin;
            _rectTransform.offsetMax = initOffsetMax;
            _rectTransform.anchorMax = initAnchorMax;
            _rectTransform.anchorMin = initAnchorMin;
            _rectTransform.sizeDelta = initSizeDelta;
            


            _videoPlane.anchorMax = videoPlaneinitAnchorMax;
            _videoPlane.anchorMin = videoPlaneinitAnchorMin;
             _videoPlane.offsetMax = _videoPlaneInitOffSetMax;
            _videoPlane.sizeDelta = InitVideoPlaneSizeDelta;
            _videoPlane.anchoredPosition = _videoPlaneInitAnchoredPos;
            LandScapeMode = false;
        }

        void SetInitPos()
        {
        }

        #region Video

        void VideoBecameReady()
        {
            if (OnVideoBecameReady != null)
            {
                OnVideoBecameReady();
            }
        }

        void UpdatePlayPause()
        {
            if (OnUpdatePlayPause != null)
            {
                OnUpdatePlayPause();
            }
        }

        void UpdateTimes(float currentPositionInSeconds, long currentPositionInFrames)
        {
            if (OnUpdateTimes != null)
            {
                OnUpdateTimes(currentPositionInSeconds,
                    currentPositionInFrames);
            }
        }

        /// <summary>
        /// Wraps the same serialized field that the other members read as _player.
        /// </summary>
        public VideoPlayer Player { get => _player; set => _player = value; }
        /// <summary>
        /// True from StartSeek until StopSeek finishes.
        /// </summary>
        public bool IsSeeking { get; private set; }
        public bool IsPausedBeforeSeek { get; private set; }

        public ulong VideoDurationInFrames { get { return _player.frameCount; } }
        /// <summary>
        /// Frame count divided by frame rate, so 900 frames at 30 fps gives 30 s.
        /// </summary>
        public float VideoDurationInSeconds { get { return (float)_player.frameCount / _player.frameRate; } }

        public long CurrentPositionInFrames { get { return _player.frame; } set { _player.frame = value; } }
        /// <summary>
        /// The setter truncates to a whole frame, so 2.5 s at 30 fps gives frame 75.
        /// </summary>
        public float CurrentPositionInSeconds { get { return (float)(_player.frame / _player.frameRate); } set { _player.frame = (long)(value * _player.frameRate); } }

        /// <summary>
        /// Falls back to 30 until the player is prepared.
        /// </summary>
        public float FrameRate { get { return VideoReady ? (float)_player.frameRate : 30; } }

        public bool VideoReady { get { return _player != null && _player.isPrepared; } }
        /// <summary>
        /// True whenever the player exists but is not playing, including before the first Play or
        /// after Stop. False when there is no player.
        /// </summary>
        public bool IsPaused { get { return _player != null && !_player.isPlaying; } }

        /// <summary>
        /// Flips playback based on the player's current state, not on a stored flag.
        /// </summary>
        public void OnPlayPause()
        {
            bool wasPaused = IsPaused;
            if (wasPaused)
            {
                Player.Play();
            }
            else
            {
                Player.Pause();
            }
        }

        /// <summary>
        /// Ignored until the player is prepared. It saves whether playback was paused so StopSeek
        /// can restore that, then pauses for the drag. It also detaches any seekCompleted handler
        /// from an earlier jump; DoVideoSeek attaches it again.
        /// </summary>
        public void StartSeek(float normalizedPosition)
        {
            if (!VideoReady) { return; }

            IsSeeking = true;
            _player.seekCompleted -= OnSeekCompleted;

            IsPausedBeforeSeek = IsPaused;
            Player.Pause();
        }

        /// <summary>
        /// Jumps, then resumes only if playback was running when StartSeek ran, and finally clears
        /// IsSeeking.
        /// </summary>
        public void StopSeek(float normalizedPosition)
        {
            if (!VideoReady) { return; }

            DoVideoSeek(normalizedPosition);
            if (!IsPausedBeforeSeek)
            {
                Player.Play();
            }
            IsSeeking = false;
        }

        /// <summary>
        /// Target frame = frame count × position, truncated. For example, 900 frames at 0.5 gives
        /// 450, which at 30 fps is 15 s, shown at once. The value is not clamped, so 1 gives
        /// frameCount itself.
        /// </summary>
        void DoVideoSeek(float normalizedPosition)
        {
            int seekFrame = (int)((float)VideoDurationInFrames * normalizedPosition);
            CurrentPositionInFrames = (long)seekFrame;
            _seekFrame = seekFrame;
            float currentPositionInSeconds = (float)_seekFrame / _player.frameRate;
            UpdateTimes(currentPositionInSeconds, _seekFrame);
            // Removing before adding keeps a single handler even when jumps come quickly one after
            // another.
            _player.seekCompleted -= OnSeekCompleted;
            _player.seekCompleted += OnSeekCompleted;
            if (!_isBuffering)
            {
                _isBuffering = true;
                if (OnBufferingStarted != null)
                {
                    OnBufferingStarted();
                }
            }
        }

        /// <summary>
        /// A one-shot handler that detaches itself. It sets _seekFrame back to -1 so Update resumes
        /// sending times, and raises OnBufferingDone only if buffering was started.
        /// </summary>
        void OnSeekCompleted(VideoPlayer source)
        {
            _player.seekCompleted -= OnSeekCompleted;
            _seekFrame = -1; //reset
            if (_isBuffering)
            {
                _isBuffering = false;
                if (OnBufferingDone != null)
                {
                    OnBufferingDone();
                }
            }
        }

        /// <summary>
        /// Handles loopPointReached. It records completion for CloseVideo's report before raising
        /// OnVideoEnded.
        /// </summary>
        void NotifyVideoEnd(VideoPlayer source)
        {
            videoComplete = true;
            
            if (OnVideoEnded != null)
            {
                OnVideoEnded();
            }
        }

        #endregion
    }
}
