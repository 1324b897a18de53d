/*
 * Central navigation for the mirror screen. It keeps the current AppMode and its ModeView and
 * switches among Selfie, Mirror and Timelapse from arrow keys, horizontal swipes and calls from
 * the menu view, raising OnModeChanged after each switch. Vertical swipes and single taps drive
 * the menu panel, the feed and the navigation hints. Events from the FeedController found at Start
 * hide the mirror, the menu, the slider and navigation while the feed or a media player is open,
 * and restore them on close. _blockNavigation gates swipes, taps and Go, but the public Show and
 * Open methods are not gated.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class MirrorController : MonoBehaviour
{
    [Header("Mode Views")]
    public ModeView _selfie;
    public ModeView _timelapse;
    public ModeView _mirror;

    [Header("Gestures")]
    [SerializeField] private DoubleTap _tapButton;
    [SerializeField] private SwipeDetection _swipe;
    [SerializeField] MenuOptionsView _menuOptionsView;

    [Header("Navigation Hints")]
    [SerializeField] private NavigationHints _hints;

    [Header("Show/Hide on Media Opened")] [SerializeField]
    private GameObject _slider;
    
    /// <summary>
    /// Set by SetRecordingMode and by ShowMenuAndZoom whenever they hide the menu.
    /// </summary>
    private bool _blockNavigation = false;
    /// <summary>
    /// Keeps feed open and close events from showing the menu again while a media player is still
    /// open.
    /// </summary>
    private bool _isMediaOpened = false;

    private ModeView _currentModeView;
    private AppMode _currentMode;
    public AppMode Mode { get { return _currentMode; } }

    public event System.Action<AppMode> OnModeChanged;

    private FeedController _feed;

    private float _modeTransitionTime = 0.2f;

    private void OnEnable()
    {
        _swipe.OnSwipe.AddListener(OnSwipe);
        _tapButton.OnSingleTap += SingleTap;
    }

    private void OnDisable()
    {
        _swipe.OnSwipe.RemoveListener(OnSwipe);
        _tapButton.OnSingleTap -= SingleTap;
    }

    private void Start()
    {
        _feed = FindObjectOfType<FeedController>();

        if(_feed != null)
        {
            _feed.OnStartDrag += OnFeedOpened;
            _feed.OnFeedClose += OnFeedClosed;
            _feed.OnMediaPlayerOpen += OnMediaOpened;
            _feed.OnMediaPlayerClose += OnMediaClosed;
        }

        // Starts in Mirror mode with no hint and zero duration, so the other modes are hidden at
        // once.
        ShowMirror(false);
    }

    private void OnDestroy()
    {
        if (_feed != null)
        {
            _feed.OnStartDrag -= OnFeedOpened;
            _feed.OnFeedClose -= OnFeedClosed;
            _feed.OnMediaPlayerOpen -= OnMediaOpened;
            _feed.OnMediaPlayerClose -= OnMediaClosed;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Go(-1);
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Go(1);
        }
    }

    private void OnSwipe(SwipeDirection dir, Vector2 value)
    {
        if (_blockNavigation)
            return;

        switch (dir)
        {
            // A swipe left steps forward through the modes, and a swipe right steps back.
            case SwipeDirection.Left:
                Go(1);
                break;
            case SwipeDirection.Right:
                Go(-1);
                break;
            case SwipeDirection.Down:
                OpenMenu();
                break;
            // An upward swipe first closes an open menu and opens the feed only when the menu is
            // already closed.
            case SwipeDirection.Up:
                if(_menuOptionsView.IsOpen)
                    _menuOptionsView.Open(false);
                else
                    OpenFeed();
                break;
        }
    }

    private void SingleTap()
    {
        if (_blockNavigation)
            return;

        // A tap while the menu is open only closes it, and otherwise it toggles the hints for the
        // current mode.
        if (_menuOptionsView.IsOpen)
        {
            _menuOptionsView.Open(false);
            return;
        }
            
        _hints.ToggleHints(_currentMode);
    }

    public void Go(int dir)
    {
        if (_blockNavigation)
            return;

        // These two stops keep Go from stepping back from Selfie or forward from Timelapse,
        // because Mod would otherwise wrap the index around.
        if (_currentMode == AppMode.Selfie && dir < 0)
            return;

        if (_currentMode == AppMode.Timelapse && dir > 0)
            return;

        // Mod keeps the sum in 0..2 even when it is negative: 0 + -1 gives ((-1 % 3) + 3) % 3 = 2.
        switch (Mod(((int)_currentMode + dir), 3))
        {
            case 0:
                ShowSelfie();
                break;
            case 1:
                ShowMirror(true, _modeTransitionTime);
                break;
            case 2:
                ShowTimelapse();
                break;
            default:
                break;
        }
    }

    public void ShowSelfie()
    {
        // The chosen view is shown with its hint, then its hints are turned off and the mirror and
        // feeds are hidden before listeners hear of the change.
        _selfie.Show(true, true, _modeTransitionTime);
        _currentMode = AppMode.Selfie;
        _currentModeView = _selfie;
        _hints.ToggleHints(_currentMode, false);
        HideMirror(_modeTransitionTime);
        if (_feed != null)
        {
            _feed.HideFeeds();
        }

        OnModeChanged?.Invoke(_currentMode);
    }

    public void ShowTimelapse()
    {
        _timelapse.Show(true, true, _modeTransitionTime);
        _currentMode = AppMode.Timelapse;
        _currentModeView = _timelapse;
        _hints.ToggleHints(_currentMode, false);
        HideMirror(_modeTransitionTime);
        if (_feed != null) _feed.HideFeeds();
        OnModeChanged?.Invoke(_currentMode);
    }

    private void ShowMirror(bool showTransitionHint, float duration = 0)
    {
        // Mirror mode hides both other modes, using the same duration as the mirror's own show.
        HideOtherModes(duration);
        _currentMode = AppMode.Mirror;
        _currentModeView = _mirror;
        _hints.ToggleHints(_currentMode, false);
        _mirror.Show(true, showTransitionHint, duration);
        if (_feed != null) _feed.ShowFeeds();
        OnModeChanged?.Invoke(_currentMode);
    }

    private void HideOtherModes(float duration = 0)
    {
        _selfie.Show(false, false, duration);
        _timelapse.Show(false, false, duration);
    }

    private void HideMirror(float duration)
    {
        _mirror.Show(false, false, duration);
    }

    public void OpenFeed()
    {
        // The feed opens only when it has at least one item and only from Mirror mode.
        if (_feed == null || _feed._feedItemList.Count == 0)
            return;

        if (_currentMode != AppMode.Mirror)
            return;

        if (_feed != null)
        {
            _feed.OpenToMaximizeMode();
            // Runs the same handling as a feed drag start, hiding the mirror and the menu.
            OnFeedOpened();
            _hints.ToggleHints(_currentMode, false);
        }
    }

    public void OpenMenu()
    {
        _menuOptionsView.Open(true);
        _hints.ToggleHints(_currentMode, false);
    }

    public void OpenMirror()
    {
        ShowMirror(true, _modeTransitionTime);
    }

    public void SetRecordingMode(bool isRecording)
    {
        if(isRecording)
        {
            // Recording turns off the timelapse hints and blocks navigation. It closes an open
            // menu and deactivates it after the slide, or deactivates a closed menu at once.
            // Ending recording restores everything through ShowMenuAndZoom(true).
            _hints.ToggleHints(AppMode.Timelapse, false);
            _blockNavigation = true;
        }
        else
        {
            _blockNavigation = false;
        }

        if (isRecording)
        {
            if (_menuOptionsView.IsOpen)
            {
                _menuOptionsView.Open(false, true);
            }
            else
            {
                _menuOptionsView.gameObject.SetActive(false);
            }
        }
        else
        {
            ShowMenuAndZoom(true);
        }


    }

    private void OnFeedOpened()
    {
        HideMirror(_modeTransitionTime);
        if(!_isMediaOpened)
            ShowMenuAndZoom(false);
    }

    private void OnFeedClosed()
    {
        // The mirror is shown again only if the mode is still Mirror, and then without a
        // transition hint.
        if (_currentMode == AppMode.Mirror)
            ShowMirror(false, _modeTransitionTime);

        if(!_isMediaOpened)
            ShowMenuAndZoom(true);
    }

    private void OnMediaClosed()
    {
        _isMediaOpened = false;   
        ShowMenuAndZoom(true);
    }

    private void OnMediaOpened()
    {
        _isMediaOpened = true;
        ShowMenuAndZoom(false);
    }

    public void ShowMenuAndZoom(bool show)
    {
        // When hiding, an open menu slides closed and is then deactivated, while a closed menu is
        // deactivated immediately. The slider and _blockNavigation follow the same flag.
        if (!show)
        {
            if (_menuOptionsView.IsOpen)
            {
                _menuOptionsView.Open(false, true);
            }
            else
            {
                _menuOptionsView.gameObject.SetActive(false);
            }
        }   
        else
        {
            _menuOptionsView.gameObject.SetActive(true);
        }

        _slider.SetActive(show);
        _hints.ToggleHints(_currentMode, false);
        _blockNavigation = !show;
    }

    /// <summary>
    /// Unlike %, this returns a value in 0..m-1 for negative n.
    /// </summary>
    private int Mod(int n, int m)
    {
        return ((n % m) + m) % m;
    }
}
