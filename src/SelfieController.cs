/*
 * Implements IMediaGenerator on top of the FrontCamera singleton. TakePicture asks the camera to
 * write a full JPEG and a 256-wide thumbnail to persistent storage. The camera's callbacks become
 * OnPreviewGenerated or OnError. The paths of the last capture are kept for Delete and Share. Save
 * only raises OnPictureSaved, because the files already exist. _isTakingPicture blocks a second
 * capture until one of the callbacks clears it.
 */
using UnityEngine;

public class SelfieController : MonoBehaviour, IMediaGenerator
{
    [SerializeField]
    private AlertPrompt _alert;


    private FrontCamera _camera;
    private bool        _isTakingPicture;
    private string      _sharePath;
    private string      _thumbPath;

    public event System.Action                          OnError;
    public event System.Action                          OnPictureSaved;
    public event System.Action<Texture, Texture>        OnPreviewGenerated;

    private void OnEnable()
    {
        if( AppNavigation.Instance != null )
        {
            AppNavigation.Instance.OnCloseSceneRequested += OnBackFromGallery;
        }
    }

    private void OnDisable()
    {
        if( AppNavigation.Instance != null )
        {
            AppNavigation.Instance.OnCloseSceneRequested -= OnBackFromGallery;
        }
    }

    private void Start()
    {
        _camera = FrontCamera.Instance;
    }

    public void TakePicture()
    {
        // Taps are ignored while a capture is in flight. The flag is cleared only in
        // OnPictureTaken or OnSaveError.
        if (_isTakingPicture)
        {
            return;
        }

        _isTakingPicture            = true;
        // The year-first timestamp makes names sort in time order. SelfieView relies on this when
        // it picks the newest thumbnail by descending name.
        string filename             = System.DateTime.Now.ToString("yyyyMMdd-HHmmss");
        int thumbWidth              = 256;
        _camera.SavePictureAsJPGWithThumbnail
        (
            Application.persistentDataPath,
            filename,
            Application.persistentDataPath,
            filename + "_thumbnail",
            thumbWidth,
            OnPictureTaken,
            OnSaveError
        );

        // These paths add ".jpg" to the names passed to the camera above. Delete and Share act on
        // them, so both always target the most recent capture.
        _thumbPath = System.IO.Path.Combine(Application.persistentDataPath, filename + "_thumbnail.jpg");
        _sharePath = System.IO.Path.Combine(Application.persistentDataPath, filename + ".jpg");

        AnalyticsWrapper.ReportSelfieTaken();
    }

    public void ResumeView()
    {
        _camera.Enable(true);
    }

    public void Delete()
    {
        System.IO.File.Delete(_thumbPath);
        System.IO.File.Delete(_sharePath);
    }

    public void OpenGallery()
    {
        AppNavigation.Instance.LoadGallery();
    }

    public void Save()
    {
        // Nothing to do here because the picture has already been saved
        OnSaveCompleted();
    }

    private void OnPictureTaken(Texture2D texture, Texture2D thumb)
    {
        if (OnPreviewGenerated != null) OnPreviewGenerated(texture, thumb);

        _isTakingPicture = false;
    }
    
    private void OnSaveError()
    {
        _isTakingPicture = false;
        // The camera is re-enabled so the user can try again.
        _camera.Enable(true);
        _alert.Activate("There was an error saving the picture. Please check that you have enough storage space available.");

        if (OnError != null)
        {
            OnError();
        }
    }

    private void OnSaveCompleted()
    {
        if (OnPictureSaved != null) OnPictureSaved();

        AnalyticsWrapper.ReportSelfieSaved();
    }

    private void OnBackFromGallery()
    {
        _camera.Enable(true);
    }

    public void Share()
    {
        // Shares the full-size picture, not the thumbnail.
        new NativeShare().AddFile(_sharePath, null).Share();
        AnalyticsWrapper.ReportSelfieShared();
    }
}
