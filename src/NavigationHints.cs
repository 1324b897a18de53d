/*
 * Shows and hides a panel of gesture hints for the current app mode, cross-fading it against the
 * zoom control and the hamburger menu hint. The public ToggleHints overloads record the requested
 * state and call the private timed overload, which builds a single DOTween sequence. The
 * mode-specific hint object is chosen by ChangeMode before the fade-in if the hints were hidden,
 * and again when the sequence completes. Start hides everything instantly in Mirror mode.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NavigationHints : MonoBehaviour
{
    [SerializeField]
    GameObject _mirrorHints;

    [SerializeField]
    GameObject _selfieHints;

    [SerializeField]
    GameObject _timelapseHints;

    [Header("Common")]
    [SerializeField]
    CanvasGroup _zoomCanvasGroup;

    [SerializeField]
    CanvasGroup _hintsCanvasGroup;

    [Header("Mirror Specific")]
    [SerializeField]
    CanvasGroup _paginationHint;

    [SerializeField]
    CanvasGroup _menuHamburgerHint;

    bool _hintsVisible;

    object _tweenId = new object();

    float _hintsHideTime = 0.2f;

    void Start()
    {
        ToggleHints(AppMode.Mirror, false, 0);
    }

    void ChangeMode(AppMode mode)
    {
        _mirrorHints.SetActive(mode == AppMode.Mirror);
        _selfieHints.SetActive(mode == AppMode.Selfie);
        _timelapseHints.SetActive(mode == AppMode.Timelapse);
    }

    public void ToggleHints(AppMode mode)
    {
        ToggleHints(mode, !_hintsVisible);
    }

    public void ToggleHints(AppMode mode, bool value)
    {
        // The hint set is only swapped while the hints are hidden, so an open panel does not
        // change content while it fades out.
        if (!_hintsVisible) ChangeMode(mode);

        _hintsVisible = value;

        ToggleHints(mode, _hintsVisible, _hintsHideTime);
    }

    void ToggleHints(AppMode mode, bool show, float time)
    {
        DOTween.Kill(_tweenId);

        // The hints ignore input during the fade and only take input again on completion, and only
        // if they are being shown.
        _hintsCanvasGroup.blocksRaycasts = false;

        _zoomCanvasGroup.blocksRaycasts = !show;
        _menuHamburgerHint.blocksRaycasts = !show;

        Sequence sequence = DOTween.Sequence();

        // In Mirror mode the zoom control stays visible even while hints show. With 0.2 s, the
        // zoom and hamburger fades run from 0 to 0.15 s and the hints fade from 0.05 to 0.25 s.
        sequence.Insert(0, _zoomCanvasGroup.DOFade((mode != AppMode.Mirror) && show ? 0 : 1, time * 0.75f));
        sequence.Insert(0, _menuHamburgerHint.DOFade(show ? 0 : 1, time * 0.75f));
        sequence.Insert(time * 0.25f, _hintsCanvasGroup.DOFade(show ? 1 : 0, time));

        sequence.OnComplete(() =>
        {
            ChangeMode(mode);
            _hintsCanvasGroup.blocksRaycasts = show;
        })
        .SetId(_tweenId);

        // Also set here because Start calls this overload directly, skipping the public ones that
        // normally record the state.
        _hintsVisible = show;
    }
}
