/*
 * A drop-down menu panel that slides on its anchored Y between 0, where it is open, and its own
 * height, where it is closed. It moves through DOTween tweens tagged with _tweenId or directly by
 * dragging. Open sets the state flag and hamburger sprite, then runs AnimateIn or AnimateOut.
 * SetCanvasGroup(true) waits until the slide-in has finished, while SetCanvasGroup(false) is
 * called at once when sliding out. Drags move the panel within that range and, on release, snap it
 * to the nearer end. The gallery and settings buttons close the menu before AppNavigation loads
 * their scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EnhancedScrollerDemos.Merged;

public class MenuOptionsView : BaseView, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Buttons
    [SerializeField] private Button _menuHamburger;
    [SerializeField] private Button _galleryButton;
    [SerializeField] private Button _settingsButton;
    #endregion

    #region Properties
    [Header("Hamburger")]
    [SerializeField] CanvasGroup _hamburgerCanvasGroup;
    [SerializeField] Image _hamburger;
    [SerializeField] Sprite _openedHamburger;
    [SerializeField] Sprite _closedHamburger;
    #endregion

    private bool _isOpen = false;
    public bool IsOpen { get { return _isOpen; } }

    /// <summary>
    /// The slide time in seconds for Open, while a drag release uses its own 0.1 s.
    /// </summary>
    private float _duration = 0.2f;

    private void OnEnable()
    {
        _menuHamburger.onClick.AddListener(ToggleOpen);
        _galleryButton.onClick.AddListener(OpenGallery);
        _settingsButton.onClick.AddListener(OpenSettings);
    }

    private void OnDisable()
    {
        _menuHamburger.onClick.RemoveListener(ToggleOpen);
        _galleryButton.onClick.RemoveListener(OpenGallery);
        _settingsButton.onClick.RemoveListener(OpenSettings);
    }

    public override void AnimateIn()
    {
        // Killing the earlier slide first stops it from finishing later and overriding this one or
        // running its completion.
        DOTween.Kill(_tweenId);

        _rectTransform.DOAnchorPosY(0, _duration).OnComplete(() => 
        {
            SetCanvasGroup(true);
        }).SetId(_tweenId);
    }

    public override void AnimateOut()
    {
        DOTween.Kill(_tweenId);
        SetCanvasGroup(false);
        // The closed position is the rect height, so a panel 400 units tall rests at y = 400.
        _rectTransform.DOAnchorPosY(_rectTransform.rect.height, _duration).SetId(_tweenId);
    }

    /// <summary>
    /// The variant to use when the panel must also be deactivated once it has slid closed.
    /// </summary>
    public void AnimateOut(bool hideAfter)
    {
        if(!hideAfter)
        {
            AnimateOut();
            return;
        }

        DOTween.Kill(_tweenId);
        SetCanvasGroup(false);
        _rectTransform.DOAnchorPosY(_rectTransform.rect.height, _duration).OnComplete(()=> 
        {
             gameObject.SetActive(false);
        }).SetId(_tweenId);
    }

    public void Open(bool value, bool hideAfter = false)
    {
        UpdateHamburgerArrow(value);
        _isOpen = value;

        if (value == true) AnimateIn();
        else AnimateOut(hideAfter);
    }

    private void UpdateHamburgerArrow(bool value)
    {
        _hamburger.sprite = value ? _openedHamburger : _closedHamburger;
    }

    public void ForceOpen()
    {
        Debug.Log("INTERNAL OPEN!!!");
        Open(true);
    }

    public void ForceClose()
    {
        Open(false);
    }

    private void ToggleOpen()
    {
        Open(!_isOpen);
    }

    public void ShowHamburger(bool show, float time)
    {
        // Raycasts stay off during any fade and come back only when a fade-in completes, so a
        // fading or hidden hamburger takes no clicks.
        _hamburgerCanvasGroup.blocksRaycasts = false;
        _hamburgerCanvasGroup.DOKill();

        if (show)
            _hamburgerCanvasGroup.DOFade(show ? 1 : 0, time).OnComplete(() => { _hamburgerCanvasGroup.blocksRaycasts = true; });
        else
        {
            _hamburgerCanvasGroup.DOFade(show ? 1 : 0, time);
        }
    }

    private void OpenGallery()
    {
        Open(false);
        AppNavigation.Instance.LoadGallery();
    }

    private void OpenSettings()
    {
        Open(false);
        AppNavigation.Instance.LoadSettings();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stops any running slide so that the pointer alone sets the position.
        _rectTransform.DOKill();
    }

    public void OnDrag(PointerEventData eventData)
    {
        float newVal = _rectTransform.anchoredPosition.y + eventData.delta.y;

        // Uses the position before this delta is applied, and anything above half the height
        // counts as open.
        UpdateHamburgerArrow(_rectTransform.anchoredPosition.y < _rectTransform.rect.height * .5f);

        // A move that would leave 0..height is dropped rather than clamped: at y = 390 with a
        // delta of 20 and a height of 400, the result would be 410, so the panel stays at 390.
        if (newVal < 0 || newVal > _rectTransform.rect.height)
            return;

        // A zero-length tween sets the position immediately.
        _rectTransform.DOAnchorPosY(newVal, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _rectTransform.DOKill();
        float duration = .1f;

        // Snaps to the nearer end: with a height of 400, a release at y = 150 opens to 0, and a
        // release at y = 250 closes to 400.
        if (_rectTransform.anchoredPosition.y < _rectTransform.rect.height * .5f)
        {
            _isOpen = true;
            UpdateHamburgerArrow(true);
            SetCanvasGroup(true);
            
            // When the panel is already at the target, no tween is started.
            if (Mathf.Approximately(_rectTransform.anchoredPosition.y, 0))
                return;

            _rectTransform.DOAnchorPosY(0, duration);
        }
        else
        {
            _isOpen = false;
            UpdateHamburgerArrow(false);
            SetCanvasGroup(false);

            if (Mathf.Approximately(_rectTransform.anchoredPosition.y, _rectTransform.rect.height))
                return;

            _rectTransform.DOAnchorPosY(_rectTransform.rect.height, duration);
        }
    }
}
