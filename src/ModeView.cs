/*
 * Fades one app mode's view in or out with DOTween, using the inherited canvas group, and can
 * briefly flash a transition hint image over it. Show kills the running view tween by _tweenId,
 * starts a new fade, and on completion raises OnBecameActive or OnBecameInactive.
 * ShowTransitionHint runs its own sequence under a separate id, so it can be cancelled without
 * touching the view fade. Awake caches the hint's Image, so it must run before any hint is shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModeView : BaseView
{
    [Header("Specific")]
    [SerializeField]
    protected AppMode _mode;

    [Header("Animation")]
    [SerializeField]
    protected GameObject _transitionHint;
    public UnityEvent OnBecameActive;
    public UnityEvent OnBecameInactive;

    protected Image _transitionHintImage;
    /// <summary>
    /// Kept apart from the view's fade id so that killing the hint sequence never stops the view
    /// fade, and the reverse.
    /// </summary>
    protected object _transitionTweenId = new object();

    /// <summary>
    /// With the defaults the hint fades in over 0.1 s, starts fading out at 1.1 s and is fully gone
    /// at 1.2 s.
    /// </summary>
    protected float _fadeTime = 0.1f;
    protected float _hintViewTime = 1.1f;

    public RectTransform RectTransform { get { return _rectTransform; } }

    protected override void Awake()
    {
        base.Awake();
        _transitionHintImage = _transitionHint.GetComponent<Image>();
    }

    public virtual void Show(bool value, bool showTransitionHint, float time)
    {
        // Killing the previous fade first stops a quick Show(true) followed by Show(false) from
        // leaving two tweens fighting over the same alpha.
        DOTween.Kill(_tweenId);

        if (value)
        {
            // Set ready to fade in
            SetCanvasGroup(false, true);

            _canvasGroup.DOFade(1, time)
                        .SetEase(Ease.InOutSine)
                        .OnComplete(() =>
                        {
                            OnBecameActive?.Invoke();
                            SetCanvasGroup(true, true);
                        })
                        .SetId(_tweenId);
        }
        else
        {
            SetCanvasGroup(false, true);

            _canvasGroup.DOFade(0, time)
                        .SetEase(Ease.InOutSine)
                        .OnComplete(() =>
                        {
                            OnBecameInactive?.Invoke();
                            Show(false);
                        })
                        .SetId(_tweenId);
        }

        // The hint only appears when the view is becoming active; hiding the view always hides the
        // hint as well.
        ShowTransitionHint(value && showTransitionHint);
    }

    protected virtual void ShowTransitionHint(bool value)
    {
        // Restarting the hint cancels any sequence still running, so its OnComplete cannot switch
        // off a hint that was just shown again.
        DOTween.Kill(_transitionTweenId);

        if (value)
        {
            _transitionHint.SetActive(true);

            var sequence = DOTween.Sequence();
            sequence.Insert(0, _transitionHintImage.DOFade(1, _fadeTime));
            // Insert takes an absolute time, so the fade-out starts _hintViewTime after the
            // sequence begins, not after the fade-in ends.
            sequence.Insert(_hintViewTime, _transitionHintImage.DOFade(0, _fadeTime));
            sequence.OnComplete(() => _transitionHint.SetActive(false));
            sequence.SetId(_transitionTweenId);
        }
        else
        {
            _transitionHint.SetActive(false);
            // A zero-length fade sets the alpha to 0 at once, so the next hint starts from
            // transparent.
            _transitionHintImage.DOFade(0, 0);
        }
    }
}
