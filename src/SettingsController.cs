/*
 * Runs the settings screen's actions: re-scan, tutorial, slide orientation and close. Re-scan and
 * tutorial both disable the FeedController object, unload all other scenes, then fade settings out
 * over 0.3 s and unload it with true. Close re-enables the front camera and unloads settings with
 * false after its outro. The orientation is a 0/1 "slideOrientation" PlayerPrefs value read by the
 * buttons here; ZoomSlider is told to redraw after each change.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    public UITransitionAnimation _uiTransition;
    [SerializeField]
    private CanvasGroup _fadeGroup;
    [SerializeField]
    private Image _leftButtonImage;
    [SerializeField]
    private Image _rightButtonImage;
    [SerializeField]
    private Color _buttonSelectedColor;
    [SerializeField]
    private Color _buttonUnSelectedColor;

    private void Start ()
    {
        SetOrientationButtonUI();
    }

    // Re-scan button, triggers from Settings
    public void ReScan()
    {
        // These are the keys SelectorController reads and writes, so after a re-scan every
        // selector falls back to option 0.
        PlayerPrefs.DeleteKey ("face_shape");
        PlayerPrefs.DeleteKey ("skin_tone");
        PlayerPrefs.DeleteKey ("eye_color");
        PlayerPrefs.DeleteKey ("eye_shape");
        PlayerPrefs.DeleteKey ("HasSetUp");
        PlayerPrefs.Save ();

        // FindObjectOfType returns null when no active FeedController exists, and this line then
        // fails.
        FindObjectOfType<FeedController> ().gameObject.SetActive (false);

        AppNavigation.Instance.UnloadAllButSettings();

        // Disabling interaction stops a second tap from starting another unload while the fade
        // runs.
        _fadeGroup.interactable = false;
        _fadeGroup.DOFade (0, 0.3f).OnComplete (() =>
        {
            AppNavigation.Instance.UnloadSettings (true);
        });
    }

    public void ChangeSlideOrientationToLeft()
    {
        // GetInt returns 0 when the key is unset, so left is the default orientation.
        if (PlayerPrefs.GetInt("slideOrientation") == 0)
            return;

        ChangeSlideOrientation();
    }

    public void ChangeSlideOrientationToRight()
    {
        if (PlayerPrefs.GetInt("slideOrientation") == 1)
            return;

        ChangeSlideOrientation();
    }
    public void SetOrientationButtonUI()
    {
        // 0 highlights the left button; any other value highlights the right.
        if (PlayerPrefs.GetInt("slideOrientation") == 0)
        {
            _leftButtonImage.color = _buttonSelectedColor;
            _rightButtonImage.color = _buttonUnSelectedColor;
        }
        else
        {
            _leftButtonImage.color = _buttonUnSelectedColor;
            _rightButtonImage.color = _buttonSelectedColor;
        }
    }
    public void ChangeSlideOrientation()
    {
        // Only 0 and 1 are flipped; any other stored value is left unchanged, but the buttons and
        // slider still redraw.
        if (PlayerPrefs.GetInt("slideOrientation") == 0)
        {
            PlayerPrefs.SetInt("slideOrientation", 1);
            PlayerPrefs.Save();
        }
        else if(PlayerPrefs.GetInt("slideOrientation") == 1)
        {
            PlayerPrefs.SetInt("slideOrientation", 0);
            PlayerPrefs.Save();
        }

        SetOrientationButtonUI();
        FindObjectOfType<ZoomSlider>().UpdateSliderView();
    }

    public void 
    OpenTutorial ()
    {
        FindObjectOfType<FeedController> ().gameObject.SetActive (false);

        AppNavigation.Instance.UnloadAllButSettings();

        _fadeGroup.interactable = false;
        _fadeGroup.DOFade (0, 0.3f).OnComplete (() =>
        {
            AppNavigation.Instance.UnloadSettings (true);
        });
    }

    public void Close ()
    {
        AnalyticsWrapper.ReportProfileUpdated();

        // The camera is enabled before the outro starts, so it is already running when settings
        // unload.
        FrontCamera.Instance.Enable (true);
        _uiTransition.PlayOutroAnimation (OnComplete);
    }

    void OnComplete()
    {
        AppNavigation.Instance.UnloadSettings (false);
    }
}
