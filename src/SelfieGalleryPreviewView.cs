/*
 * Full-screen preview for one gallery item: the controller's OnShowSelfie event supplies a file
 * path, which is played as a video or decoded into a reused texture, and then the container slides
 * up over a blurred backdrop. Close, delete, save and share go through the controller, pausing or
 * stopping any video first. A delete only asks for confirmation; the view slides out once
 * OnDeleteConfirmation reports true. Subscriptions live between OnEnable and OnDisable, so a
 * disabled preview ignores new selections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using EnhancedScrollerDemos.Merged;
using UnityEngine;
using UnityEngine.UI;
using VideoPlayerControls.SeparatedUI;

public class SelfieGalleryPreviewView : BaseView
{
    [Header("Specific")]
    [SerializeField] private MultipleCellTypesDemo _controller;

    [Header("Buttons")]
    [SerializeField] private Button _close;
    [SerializeField] private Button _delete;
    [SerializeField] private Button _save;
    [SerializeField] private Button _share;

    [Header("Displays")]
    [SerializeField] private RawImage _image;
    [SerializeField] private AspectRatioFitter _fitter;
    [SerializeField] private GameObject _blur;

    [Header("Animation")]
    [SerializeField] private RectTransform _container;
    [SerializeField] private float _duration;

    [Header("Media")]
    [SerializeField] private GameObject _imagePreview;
    [SerializeField] private GameObject _videoPreview;
    [SerializeField] private VideoPlayerControllerOriginal _videoPlayer;


    /// <summary>
    /// Captured in Awake before any animation moves the container, and restored at the start of
    /// every AnimateIn.
    /// </summary>
    private Vector2 _containerSizeDelta;
    private Vector2 _containerAnchoredPosition;
    private const string _blurProperty = "_Size";
    private Material _blurMaterial;
    [SerializeField] private float _maxBlur = 6;
    private Texture2D _selfie;
    private bool _isVideo;

    private void OnEnable()
    {
        _controller.OnShowSelfie += ShowSelfie;
        _controller.OnDeleteConfirmation += OnDeleteActionConfirmation;
        _close.onClick.AddListener(Close);
        _delete.onClick.AddListener(Delete);
        _save.onClick.AddListener(Save);
        _share.onClick.AddListener(Share);
    }

    private void OnDisable()
    {
        _controller.OnShowSelfie -= ShowSelfie;
        _controller.OnDeleteConfirmation -= OnDeleteActionConfirmation;
        _close.onClick.RemoveListener(Close);
        _delete.onClick.RemoveListener(Delete);
        _save.onClick.RemoveListener(Save);
        _share.onClick.RemoveListener(Share);
        // Drops the reference so a disabled view does not keep showing the last image.
        _image.texture = null;
    }

    protected override void Awake()
    {
        _containerSizeDelta = _container.sizeDelta;
        _containerAnchoredPosition = _container.anchoredPosition;
        _blurMaterial = _blur.GetComponent<Image>().material;
        base.Awake();
    }

    private void OnDestroy()
    {
        // The texture is reused across previews, so it is freed only once, here.
        if(_selfie != null)
        {
            Destroy(_selfie);
        }
        
        _selfie = null;
    }

    public override void Show(bool value)
    {
        base.Show(value);
        _blur.SetActive(value);
        if (!value)
        {
            _imagePreview.SetActive(false);
            _videoPlayer.Player.Stop();
            _videoPreview.SetActive(false);
        }
    }

    private void ShowSelfie(string path)
    {
        // Cancels an image load still in progress so an older selection cannot overwrite this one.
        StopAllCoroutines();

        // Any path containing "mp4" anywhere, not only as its extension, is treated as a video.
        _isVideo = path.Contains("mp4");
        if (_isVideo)
        {
            LoadVideo(path);
        }
        else
        {
            StartCoroutine(LoadImage(path));
        }
    }

    private void LoadVideo(string path)
    {
        _videoPreview.SetActive(true);
        _imagePreview.SetActive(false);

        _videoPlayer.PlayURL = "file:///" + path;
        AnimateIn();
    }
 
    private IEnumerator LoadImage(string path)
    {
        // Only the first load creates the texture; the WWW result is read just for its size and
        // then destroyed, and later calls skip straight to decoding.
        if (_selfie == null)
        {
            using (WWW www = new WWW("file:///" + path))
            {
                yield return www;

                // Each read of www.texture makes a new texture, so it is read once.
                Texture2D loaded = www.texture;
                _selfie = new Texture2D(loaded.width, loaded.height, TextureFormat.ARGB32, false);

                DestroyImmediate(loaded);
            }
        }

        _videoPreview.SetActive(false);
        _imagePreview.SetActive(true);

        _selfie.name = "GalleryFull - " + path;
        // LoadImage decodes the file bytes and resizes the texture to match the image, so reusing
        // it for a picture of a different size works; the file is read synchronously on the main
        // thread.
        _selfie.LoadImage(File.ReadAllBytes(path));
     
        _image.texture = _selfie;
        // A 1080 by 1920 image gives an aspect ratio of 0.5625.
        FixAspect(_selfie.width, _selfie.height);
        AnimateIn();
    }

    private void Share()
    {
        if (_isVideo)
        {
            // Share and save only pause the video, since the preview stays open; delete and close
            // stop it.
            _videoPlayer.Pause();
        }


        _controller.IndividualShare();
    }

    private void Save()
    {
        if (_isVideo)
        {
            _videoPlayer.Pause();
        }

        _controller.IndividualSave();
    }

    private void Delete()
    {
        if (_isVideo)
        {
            _videoPlayer.Stop();
        }

        _controller.NotifyDeleteIntention();
    }

    private void Close()
    {
        if (_isVideo)
        {
            _videoPlayer.Stop();
        }

        // Clearing the single selection makes a later confirm from the multi-selection bar delete
        // that selection instead of this item.
        _controller.UnselectSingleThumbnail();
        AnimateOut();
    }

    private void OnDeleteActionConfirmation(bool deleted)
    {
        if (deleted)
        {
            AnimateOut();
        }
    }

    private void OnPreviewGenerated(Texture previewFrame)
    {
        _image.texture = previewFrame;
        FixAspect(previewFrame.width, previewFrame.height);
        AnimateIn();
    }

    private void FixAspect(float width, float height) => _fitter.aspectRatio = width / height;

    private void ShowControls(bool value)
    {
        _close.gameObject.SetActive(value);
        _delete.gameObject.SetActive(value);
        _save.gameObject.SetActive(value);
        _share.gameObject.SetActive(value);
    }

    public override void AnimateIn()
    {
        DOTween.Kill(_tweenId);
        SetCanvasGroup(false);
        ShowControls(true);
        // Resets the container to full stretch with its stored size, then starts it one view
        // height below, so it slides up to zero while the blur rises to _maxBlur.
        _container.pivot = Vector2.one * .5f;
        _container.anchorMin = Vector2.zero;
        _container.anchorMax = Vector2.one;
        _container.sizeDelta = _containerSizeDelta;
        _container.anchoredPosition = _containerAnchoredPosition;
        _container.anchoredPosition = Vector2.up * -_rectTransform.rect.height;
        Show(true);
        DOTween.Sequence()
               .Insert(0, _container.DOAnchorPos(Vector2.zero, _duration).SetEase(Ease.InOutSine))
               .Insert(0, _blurMaterial.DOFloat(_maxBlur, _blurProperty, _duration))
               .OnComplete(() => SetCanvasGroup(true))
               .SetId(_tweenId);
    }

    public override void AnimateOut()
    {
        // Show(false) and the texture reset happen only on completion, so an AnimateIn that kills
        // this tween midway keeps the preview visible.
        DOTween.Kill(_tweenId);
        SetCanvasGroup(false);
        DOTween.Sequence()
               .Insert(0, _container.DOAnchorPos(Vector2.up * -_rectTransform.rect.height, _duration).SetEase(Ease.InOutSine))
               .Insert(0, _blurMaterial.DOFloat(0, _blurProperty, _duration))
               .OnComplete(() =>
                {
                    Show(false);
                    _image.texture = null;
                })
               .SetId(_tweenId);
    }
}
