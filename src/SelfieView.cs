/*
 * Runs the main capture screen, with a shutter button and a gallery button that shows the newest
 * saved thumbnail. The thumbnail texture is cached in _latestSavedThumbnail and loaded lazily from
 * the newest "*_thumbnail.jpg" file on disk. When the generator produces a preview, the
 * thumbnail's pixels are copied aside. They reach the cached texture only when PreviewView reports
 * a save through OnPreviewClosed(true). The thumbnail is refreshed at Start, on a close-scene
 * request and on leaving mirror mode.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SelfieView : BaseView
{

    [Header("Specific")]
    [SerializeField]
    protected MirrorController _mirrorController;
    [SerializeField]
    protected GameObject _controllerContainer;

    [Header("Buttons")]
    [SerializeField]
    protected Button _takeSelfieBtn;
    [SerializeField]
    protected Button _openGalleryBtn;

    [Header("Preview")]
    [SerializeField]
    protected Texture _defaultPreviewThumbnail;
    [SerializeField]
    protected RawImage _previewImage;
    [SerializeField]
    protected AspectRatioFitter _previewFitter;

    [Header("Sfx")]
	[SerializeField]
	protected AudioSource _audioSource;
	[SerializeField]
	protected AudioClip _audioSound;


    protected IMediaGenerator   _controller;
    protected Color32[]         _pixels;
	protected Texture2D         _latestSavedThumbnail;


    public Texture2D LatestSavedThumbnail
    {
        get
        {
			if( _latestSavedThumbnail != null ) return _latestSavedThumbnail;

			// Descending name order puts the newest file first, given the timestamp names
			// SelfieController writes.
			string path = Directory
                .GetFiles(Application.persistentDataPath, "*_thumbnail.jpg")
                .OrderByDescending( f => f )
                .FirstOrDefault();
			
			// With no saved thumbnails this returns null, and callers fall back to the default
			// thumbnail.
			if( path == null ) return _latestSavedThumbnail;

			// The 256×256 size is only provisional, because LoadImage resizes the texture to the
			// JPEG's dimensions.
			_latestSavedThumbnail = new Texture2D( 256, 256 );
			_latestSavedThumbnail.name = "_latestSavedThumbnail";
			_latestSavedThumbnail.LoadImage( File.ReadAllBytes( path ) );

            return _latestSavedThumbnail;
        }
    }


    // Lifecycle

    protected virtual void OnEnable()
    {
        if (_controller == null)
        {
            _controller = _controllerContainer.GetComponent<IMediaGenerator>();
        }
        _takeSelfieBtn.onClick.AddListener(TakeSelfie);
        _openGalleryBtn.onClick.AddListener(OpenGallery);
        _controller.OnPreviewGenerated += OnPreviewGenerated;
        _controller.OnError += OnError;
        _mirrorController.OnModeChanged += OnModeChanged;
        if( AppNavigation.Instance != null )
        {
            AppNavigation.Instance.OnCloseSceneRequested += CheckThumbnail;
        }
    }

    protected virtual void OnDisable()
    {
        _takeSelfieBtn.onClick.RemoveListener(TakeSelfie);
        _openGalleryBtn.onClick.RemoveListener(OpenGallery);
        _controller.OnPreviewGenerated -= OnPreviewGenerated;
        _controller.OnError -= OnError;
        _mirrorController.OnModeChanged -= OnModeChanged;
        if( AppNavigation.Instance != null )
        {
            AppNavigation.Instance.OnCloseSceneRequested -= CheckThumbnail;
        }

        _previewImage.texture = null;
    }
    
    private void OnModeChanged( AppMode mode )
    {
        if( mode == AppMode.Mirror ) return;

        CheckThumbnail( true );
    }

    /// <summary>
    /// This is the close-scene handler. Start also resolves here, because C# prefers the
    /// parameterless overload over the one with an optional parameter, so input is re-enabled there
    /// as well.
    /// </summary>
    private void CheckThumbnail()
    {
        SetCanvasGroup( true );
        CheckThumbnail( false );
    }

    private void CheckThumbnail( bool forceUpdate = false )
    {
        // Discarding the cache makes the getter below reload from disk.
        if( forceUpdate || AppData.HasNoPictures || AppData.ShouldUpdateThumbnail )
        {
            DestroyImmediate( _latestSavedThumbnail );
            _latestSavedThumbnail = null;
            AppData.ShouldUpdateThumbnail = false;
        }

        // The getter runs twice here, but the second call returns the cached texture.
        UpdateThumbnail
        (
            LatestSavedThumbnail == null
            ? _defaultPreviewThumbnail
            : LatestSavedThumbnail as Texture
        );
    }

    protected virtual void OnDestroy()
    {
        if( _latestSavedThumbnail != null)
        {
            Destroy(_latestSavedThumbnail);
            _latestSavedThumbnail = null;
        }
        _pixels = null;
    }

    private void Start()
    {
        CheckThumbnail();
    }

    private void OpenGallery()
    {
        SetCanvasGroup(false);
        _controller.OpenGallery();
    }

    protected virtual void TakeSelfie()
    {
        SetCanvasGroup(false);
        PlayShutterSfx();
        _controller.TakePicture();
    }

    protected void OnError()
    {
        SetCanvasGroup(true);
    }

    private void OnPreviewGenerated(Texture texture, Texture thumb)
    {
        // A texture sized like the thumbnail is created only when none is cached. Otherwise the
        // cached one is reused and overwritten later.
        if(_latestSavedThumbnail == null)
        {
            _latestSavedThumbnail = new Texture2D
            (
                thumb.width,
                thumb.height
            );            
        }
        // The pixels are copied now because the thumbnail texture belongs to the preview. They are
        // applied only if the picture is saved.
        _pixels = (thumb as Texture2D).GetPixels32();
    }

    public void OnPreviewClosed(bool didSavePicture = false)
    {
        // We need to update the current thumbnail because it could be the same for the scene
        // If the user has saved the picture, we need to reassign the latest picture
        // because the current one belongs to the preview
        if (_latestSavedThumbnail != null && didSavePicture)
        {
            _latestSavedThumbnail.SetPixels32(_pixels);
            _latestSavedThumbnail.Apply();
            _previewImage.texture = _latestSavedThumbnail;
        }
        
        SetCanvasGroup(true);

        // After a save there is at least one picture, so the gallery button is shown even if it
        // was hidden earlier.
        if(didSavePicture) _openGalleryBtn.gameObject.SetActive(true);
    }
    
    private void UpdateThumbnail(Texture texture)
    {
        _previewImage.texture = texture;
        // A null texture hides the gallery button. A non-null one leaves the button's state as it
        // is.
        if (_previewImage.texture == null)
        {
            _openGalleryBtn.gameObject.SetActive(false);
            return;
        }

        // Casting to float avoids integer division, so 256×192 gives 1.333 rather than 1.
        _previewFitter.aspectRatio = (float)_previewImage.texture.width / (float)_previewImage.texture.height;
    }

    private void PlayShutterSfx()
    {
        if (_audioSource == null || _audioSound == null)
        {
            return;
        }
        _audioSource.PlayOneShot(_audioSound);
    }
}
