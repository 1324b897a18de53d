using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One item of the content feed. A tap selects it; a drag is passed on to the feed's scroll view,
/// and while the feed allows deleting, a horizontal swipe past _swipeThreshold dismisses it.
/// </summary>
public class FeedItem : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum Type
    {
        movie,
        pic,
    }

    [SerializeField] private Image _thumbnail;
    [SerializeField] private TextMeshProUGUI _title;
    /// <summary>
    /// Horizontal drag distance, in screen pixels, past which a release dismisses the item.
    /// </summary>
    [SerializeField] private float _swipeThreshold = 200f;

    /// <summary>
    /// The panel that slides sideways during a swipe; its rect is the item's size.
    /// </summary>
    public RectTransform thisPanelRectTransform;

    public Action<FeedItem> OnDestroyAction;
    public Action<FeedItem> OnSelectedPressedAction;
    public Action<FeedItem> OnStartDrag;

    public int _index;
    public ScrollRect _scrollRect;
    public FeedController _feedController;
    public Datum _data;
    public Type _type;
    public Sprite _spriteImage;

    private ImagesDownloader _imageDownloader;
    private Vector2 _panelInitPos;
    private Vector2 _dragStartPos;
    private bool _isDummy;

    private void Awake()
    {
        _panelInitPos = thisPanelRectTransform.anchoredPosition;
    }

    /// <summary>
    /// Any media type other than "video" counts as a picture.
    /// </summary>
    public void SetData(Datum data)
    {
        _data = data;
        _type = data.mediaType == "video" ? Type.movie : Type.pic;
        _title.SetText(data.title);
    }

    /// <summary>
    /// The thumbnail is the downloader's sprite at _index, taken in Update once it has loaded.
    /// </summary>
    public void SetImageDownloader(ImagesDownloader imageDownloader)
    {
        _imageDownloader = imageDownloader;
    }

    /// <summary>
    /// The empty item kept after the last real one; it shows nothing and takes no input.
    /// </summary>
    public void SetDummy()
    {
        _isDummy = true;
        _title.SetText(string.Empty);
        _thumbnail.enabled = false;
    }

    /// <summary>
    /// Puts a half-swiped panel back in place.
    /// </summary>
    public void SetInitState()
    {
        thisPanelRectTransform.anchoredPosition = _panelInitPos;
    }

    private void Update()
    {
        if (_spriteImage != null || _imageDownloader == null)
        {
            return;
        }

        if (_index < _imageDownloader.loadedImageTexture.Count && _imageDownloader.loadedImageTexture[_index] != null)
        {
            _spriteImage = _imageDownloader.loadedImageTexture[_index];
            _thumbnail.sprite = _spriteImage;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isDummy)
        {
            return;
        }

        if (OnSelectedPressedAction != null)
        {
            OnSelectedPressedAction(this);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_isDummy)
        {
            return;
        }

        _dragStartPos = eventData.position;

        if (OnStartDrag != null)
        {
            OnStartDrag(this);
        }

        _scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_isDummy)
        {
            return;
        }

        // Only a mostly horizontal drag slides the panel; the scroll view moves with the rest.
        Vector2 offset = eventData.position - _dragStartPos;
        if (FeedController.DeleteActive && Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
        {
            thisPanelRectTransform.anchoredPosition = _panelInitPos + new Vector2(offset.x, 0);
        }

        _scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_isDummy)
        {
            return;
        }

        _scrollRect.OnEndDrag(eventData);

        Vector2 offset = eventData.position - _dragStartPos;
        if (FeedController.DeleteActive && Mathf.Abs(offset.x) > Mathf.Abs(offset.y) && Mathf.Abs(offset.x) > _swipeThreshold)
        {
            if (OnDestroyAction != null)
            {
                OnDestroyAction(this);
            }

            Destroy(gameObject);
            return;
        }

        SetInitState();
    }
}
