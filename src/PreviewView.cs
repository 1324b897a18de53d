/*
 * Shows a just-taken picture over a blurred backdrop and animates it in and out. The
 * IMediaGenerator found on _controllerContainer reports a new preview, which slides the view in,
 * and reports a finished save, which shrinks the picture into the _matchGallery rect. The four
 * buttons forward to that generator. Every sequence is tagged with _tweenId, and each animation
 * kills the previous one first, so only one runs at a time. Awake records the container's
 * stretched layout so that AnimateIn can restore it after the save transition has rewritten the
 * anchors and pivot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PreviewView : BaseView
{
    [Header("Specific")]
    [SerializeField]
    private GameObject _controllerContainer;
    [Header("Buttons")]
    [SerializeField]
    private Button  _close;
    [SerializeField]
    private Button  _delete;
    [SerializeField]
    private Button  _save;
    [SerializeField]
    private Button  _share;
    [Header("Displays")]
    [SerializeField]
    private RawImage _image;
    [SerializeField]
    private AspectRatioFitter _fitter;
    [SerializeField]
    private GameObject _blur;
    [Header("Animation")]
    [SerializeField]
    private RectTransform   _container;
    [SerializeField]
    private float _duration;
    [SerializeField]
    private float   _maxBlur = 6.0f;
    [Header("Save Transition")]
    [SerializeField]
    private SelfieView _selfieView;
    [SerializeField]
    private RectTransform _matchGallery;
    

    private IMediaGenerator _controller;
    private Vector2         _containerSizeDelta;
    private Vector2         _containerAnchoredPosition;
    private const string    _blurProperty = "_Size";
    private Material        _blurMaterial;


    // Lifecycle

    private void OnEnable()
    {
        if (_controller == null)
        {
            // The generator is looked up once and then cached. _controllerContainer must carry an
            // IMediaGenerator, or the event subscriptions below throw a NullReferenceException.
            _controller = _controllerContainer.GetComponent<IMediaGenerator>();
        }
        _controller.OnPreviewGenerated += OnPreviewGenerated;
        _controller.OnPictureSaved += OnSaveCompleted;
        _close.onClick.AddListener(Close);
        _delete.onClick.AddListener(Delete);
        _save.onClick.AddListener(Save);
        _share.onClick.AddListener(Share);
    }

    private void OnDisable()
    {
        _controller.OnPreviewGenerated -= OnPreviewGenerated;
        _controller.OnPictureSaved -= OnSaveCompleted;
        _close.onClick.RemoveListener(Close);
        _delete.onClick.RemoveListener(Delete);
        _save.onClick.RemoveListener(Save);
        _share.onClick.RemoveListener(Share);

        // Dropping the texture on disable keeps the hidden view from holding the last preview
        // frame.
        if (_image != null)
        {
            _image.texture = null;
        }
    }

    protected override void Awake()
    {
        // Awake runs before any animation has changed the container, so these are the stretched
        // values that AnimateIn puts back.
        _containerSizeDelta = _container.sizeDelta;
        _containerAnchoredPosition = _container.anchoredPosition;
        // The blur strength is tweened through the "_Size" property of this Image's material.
        _blurMaterial = _blur.GetComponent<Image>().material;
        base.Awake();
    }

    public override void Show(bool value)
    {
        base.Show(value);

        _blur.SetActive(value);
    }

    protected virtual void Share()
    {
        _controller.Share();
    }

    protected virtual void Save()
    {
        // The generator answers through OnPictureSaved, which runs OnSaveCompleted and its
        // transition to the gallery button.
        SetCanvasGroup(false);
        _controller.Save();
    }

    protected virtual void Delete()
    {
        _controller.Delete();
        AnimateOut();
    }

    protected virtual void Close()
    {
        // Automatically save and close current preview
        Save();
    }

    private void OnPreviewGenerated(Texture previewFrame, Texture thumb)
    {
        if (_image != null)
        {
            // A null frame keeps the previous texture and aspect ratio, but the view still
            // animates in.
            if (previewFrame != null)
            {
                _image.texture = previewFrame;
                FixAspect(previewFrame.width, previewFrame.height);
            }
        }

        AnimateIn();
    }

    private void OnSaveCompleted()
    {
        // Trigger fast transition towards the gallery button
        DOTween.Kill(_tweenId, false);
        _controller.ResumeView();
        ShowControls(false);

        // The size is read before the anchors change so that the visible size survives the switch
        // to fixed bottom-left anchoring. With a zero anchoredPosition, as AnimateIn leaves it, a
        // sizeDelta of (-100,-200) means insets of 50 and 100, so the bottom-left corner sits at
        // (50,100).
        Vector2 rectSize = _container.rect.size;
        Vector2 position = _container.sizeDelta * -0.5f;
        // With the pivot and both anchors at bottom-left, anchoredPosition and sizeDelta become
        // the corner and the plain size. These are the values tweened toward _matchGallery.
        _container.pivot = _container.anchorMin = _container.anchorMax = Vector2.zero;
        _container.sizeDelta = rectSize;
        _container.anchoredPosition = position;

        // When the size tween finishes, SelfieView is told the picture was saved. The blur fades
        // 0.1 s longer than the move, so the sequence hides the view only after that.
        DOTween.Sequence()
            .Insert(0, _container.DOAnchorPos(_matchGallery.anchoredPosition, _duration))
            .Insert(0, _container.DOSizeDelta(_matchGallery.sizeDelta, _duration).OnComplete(() => _selfieView.OnPreviewClosed(true)))
            .Insert(0, _blurMaterial.DOFloat(0, _blurProperty, _duration + 0.1f))
            .OnComplete(() => Show(false))
            .SetId(_tweenId)
            ;
    }

    private void FixAspect(float width, float height)
    {
        // For example, a 1080×1920 frame gives an aspect ratio of 0.5625.
        _fitter.aspectRatio = width / height;
    }

    private void ShowControls(bool value)
    {
        _close.gameObject.SetActive(value);
        _delete.gameObject.SetActive(value);
        _save.gameObject.SetActive(value);
        _share.gameObject.SetActive(value);
    }
    

    // Animations

    public override void AnimateIn()
    {
        DOTween.Kill(_tweenId, false);
        SetCanvasGroup(false);
        ShowControls(true);

        _container.pivot = Vector2.one * 0.5f;
        _container.anchorMin = Vector2.zero;
        _container.anchorMax = Vector2.one;
        _container.sizeDelta = _containerSizeDelta;
        _container.anchoredPosition = _containerAnchoredPosition;
        // This overrides the restored position and starts the container one full view height
        // below. The slide then ends at zero.
        _container.anchoredPosition = Vector2.up * -_rectTransform.rect.height;
        Show(true);

        DOTween.Sequence()
            .Insert(0, _container.DOAnchorPos(Vector2.zero, _duration).SetEase(Ease.InOutSine))
            .Insert(0, _blurMaterial.DOFloat(_maxBlur, _blurProperty, _duration))
            .OnComplete(() => SetCanvasGroup(true))
            .SetId(_tweenId)
            ;
    }

    public override void AnimateOut()
    {
        DOTween.Kill(_tweenId, false);
        SetCanvasGroup(false);
        _controller.ResumeView();

        DOTween.Sequence()
            .Insert(0, _container.DOAnchorPos(Vector2.up * -_rectTransform.rect.height, _duration).SetEase(Ease.InOutSine))
            .Insert(0, _blurMaterial.DOFloat(0.0f, _blurProperty, _duration))
            .OnComplete
            (
                () => 
                {
                    Show(false);
                    if (_image != null)
                    {
                        _image.texture = null;
                    }
                    // Called without an argument, so didSavePicture is false and the cached
                    // thumbnail is left unchanged.
                    _selfieView.OnPreviewClosed();
                }
            )
            .SetId(_tweenId)
            ;
    }
}
