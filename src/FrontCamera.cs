using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resolution to use for webcam capture
/// </summary>
public enum CameraResoltution
{
    /// <summary>
    /// Fullscreen requests the current screen size in pixels, so the request depends on the device
    /// and its orientation at start.
    /// </summary>
    Fullscreen,
    HD,
    WQHD,
    VGA
}

/// <summary>
/// Orientation to use for window lock
/// </summary>
[Serializable]
public class AppLockOrientation
{
    public bool Portrait = false;
    public bool PortraitUpsideDown = false;
    public bool Landscape = false;
    public bool LandscapeLeft = false;
    public bool LandscapeRight = false;
    public bool AutoRotation = false;
}

/// <summary>
/// Singleton Camera Manager
/// </summary>
[RequireComponent(typeof(OrientationCheck))]
public class FrontCamera : MonoBehaviour
{
    //set target framerate of camera. Uses device default if no value is set (-1)
    [SerializeField] private int _framerate = -1;

    //Options
    [Header("Options")]
    [SerializeField] private bool _unMirrorOnCapture = false;
    /// <summary>
    /// Read only once in CreateCamera, so changing it later has no effect on the running camera.
    /// </summary>
    [SerializeField] private CameraResoltution _resolution;

    //Preview options
    [Header("Preview")]
    [SerializeField] private RawImage _image = null;
    [SerializeField] private AspectRatioFitter _imageFitter = null;

    //Capture Filter options
    [Header("Save Correction")]
    [SerializeField] private Material _blitMaterial = null;               // (optional) correct mirroring etc on save/capture

    //Zoom options
    [Header("Zoom")]
    [SerializeField] private float _maxAllowedZoom = 2f;
    /// <summary>
    /// 1 means no zoom; ApplyZoom keeps it within 1 and _maxAllowedZoom.
    /// </summary>
    private float _zoomFactor = 1f;

    // Webcam srtuff
    private WebCamDevice _webcamDevice;                                     //currently used front camera
    private WebCamTexture _webcamTexture;

    // Status Information
    private bool _noDevicesFound;
    private bool _isCameraActive;
    private bool _isApplicationPaused;
    private bool _isSaving;

    // Visualization update stuff
    private bool _updateVisualization;
    private bool _didUpdateOnce;

    // Texturing
    private RenderTexture _renderTexture;
    private Texture2D _saveTexture;
    private Texture2D _thumbTexture;

    //Internal cached helper references
    private YieldInstruction _waitForEndOfFrame = new WaitForEndOfFrame();
    private OrientationCheck _orientationChecker = null;

    // Singleton
    public static FrontCamera Instance { get; private set; }

    public bool HasNewFrame
    {
        // True only in frames where the webcam delivered a new image; false before the camera
        // exists and while it is paused or stopped.
        get { return _webcamTexture != null && _webcamTexture.isPlaying && _webcamTexture.didUpdateThisFrame; }
    }

    public bool IsLandscape
    {
        get
        {
            if (_orientationChecker == null) { _orientationChecker = GetComponent<OrientationCheck>(); }

            var orientation = _orientationChecker.PhoneOrientation;

            // Both device landscape sides count, since OrientationCheck maps LandscapeLeft to
            // ScreenOrientation.Landscape.
            return orientation == ScreenOrientation.Landscape || orientation == ScreenOrientation.LandscapeRight;
        }
    }

    /// <summary>
    /// 0 before the camera is created.
    /// </summary>
    public int RotationAngle { get { return _webcamTexture == null ? 0 : _webcamTexture.videoRotationAngle; } }
    public float MaxZoom { get { return _maxAllowedZoom; } }
    public bool IsFlippedVertically { get; protected set; }
    public bool IsFlippedHorizontally { get; protected set; }

    public int FrameWidth { get { return _webcamTexture == null ? 0 : _webcamTexture.width; } }
    public int FrameHeight { get { return _webcamTexture == null ? 0 : _webcamTexture.height; } }

    /// <summary>
    /// Example: a 1280x720 frame with a rotation of 90 gives an upright width of 720 and an upright
    /// height of 1280.
    /// </summary>
    public int UprigthFrameWidth { get { return _webcamTexture == null ? 0 : (AreWidthAndHeightSwapped ? _webcamTexture.height : _webcamTexture.width); } }
    public int UprigthFrameHeight { get { return _webcamTexture == null ? 0 : (AreWidthAndHeightSwapped ? _webcamTexture.width : _webcamTexture.height); } }

    public bool AreWidthAndHeightSwapped
    {
        // Abs makes negative angles such as -90 count as swapped too.
        get { return Mathf.Abs(RotationAngle) == 270 || Mathf.Abs(RotationAngle) == 90; }
    }

    private bool ShouldntRun { get { return _noDevicesFound; } }

    private void Awake()
    {
        // Singleton
        if (Instance == null) { Instance = this; DontDestroyOnLoad(gameObject); }
        else if (Instance != this) { Destroy(gameObject); return; }
    }

    private void Start()
    {
        CreateCamera();
    }

    private void Update()
    {
        // Waits until the texture reports real frame dimensions, so aspect ratio and rotation are
        // never taken from a placeholder size.
        if(_isApplicationPaused || !_isCameraActive || _webcamTexture.width < 100) return;

        UpdateVisualization();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (_webcamTexture != null) { _webcamTexture.Pause(); }
        }
        else
        {
            if (_webcamTexture != null)
            {
                _webcamTexture.Play();
                // After resume a disabled camera stays paused, so the app keeps the state it had
                // before the pause.
                if (!_isCameraActive) { _webcamTexture.Pause(); }
            }
        }

        _isApplicationPaused = pauseStatus;
    }

    private void OnDestroy()
    {
        CleanUpWebcam();
        CleanUpPreview();
        CleanUpSave();
    }

    /// <summary>
    /// Create Camera
    /// </summary>
    private void CreateCamera()
    {
        // With no devices, every entry point returns early through ShouldntRun and _webcamTexture
        // stays null.
        _noDevicesFound = WebCamTexture.devices == null || WebCamTexture.devices.Length == 0;
        if(ShouldntRun) return;

        // The first front-facing device wins; if there is none, _webcamDevice keeps its default
        // value.
        foreach (WebCamDevice device in WebCamTexture.devices)
        {
            if (device.isFrontFacing == false) { continue; }

            _webcamDevice = device;
            break;
        }

        int width, height;
        switch (_resolution)
        {
            // These sizes are only requested; the actual size is read later through FrameWidth and
            // FrameHeight.
            case CameraResoltution.Fullscreen: width = Screen.width; height = Screen.height; break;
            case CameraResoltution.HD: width = 1280; height = 720; break;
            case CameraResoltution.WQHD: width = 2560; height = 1440; break;
            case CameraResoltution.VGA: width = 640; height = 480; break;
            default: width = Screen.width; height = Screen.height; break;
        }

        // A framerate of zero or less leaves the rate to the device.
        _webcamTexture = (_framerate <= 0) ? new WebCamTexture(_webcamDevice.name, width, height) : new WebCamTexture(_webcamDevice.name, width, height, _framerate);
        ActivateCamera();
    }

    /// <summary>
    /// Activate Camera
    /// </summary>
    private void ActivateCamera()
    {
        if (ShouldntRun) return;

        _webcamTexture.Play();
        _isCameraActive = true;

        ApplyVisualFixOnNextUpdate();
    }

    /// <summary>
    /// Stop Camera
    /// </summary>
    public void StopCameras()
    {
        if (ShouldntRun) return;

        _webcamTexture.Stop();
        _isCameraActive = false;
    }

    /// <summary>
    /// Enable/disable Camera
    /// </summary>
    public void Enable(bool value)
    {
        // Repeating the current state is a no-op, so Enable(true) does not reschedule the preview
        // fix.
        if(value == _isCameraActive)
            return;

        if(ShouldntRun) return;

        if(value)
        {
            ActivateCamera();
        }
        else
        {
            // Pause keeps the texture alive for a later Enable(true), unlike StopCameras.
            _webcamTexture.Pause();
            _isCameraActive = false;
        }
    }

    /// <summary>
    /// Zoom Camera
    /// </summary>
    public void ApplyZoom(float zoomFactor)
    {
        // Ignored while inactive, including while frozen on a saved frame, so a frozen still keeps
        // scale 1.
        if(!_isCameraActive) return;

        // make sure our zoom factor is within the allowed boundries
        _zoomFactor = Mathf.Clamp(zoomFactor, 1f, _maxAllowedZoom);
        // The flip state saved by Flip is reused. Captures use _zoomFactor too, so saved pictures
        // carry the zoom.
        SetMaterialProperties(_image.material, RotationAngle, IsFlippedHorizontally, IsFlippedVertically);
    }

    /// <summary>
    /// Schedules a fix for the visualization
    /// </summary>
    private void ApplyVisualFixOnNextUpdate()
    {
        _updateVisualization = true;
        // UpdateVisualization applies the fix on the next webcam frame.
        _didUpdateOnce = false;
    }

    /// <summary>
    /// Updates webcam connected to Image
    /// </summary>
    private void UpdateVisualization()
    {
        // Both blocks test the same frame, so the fix runs in the first Update that sees a new
        // frame after scheduling, and only once per schedule.
        if(_updateVisualization && _webcamTexture.didUpdateThisFrame)
        {
            _updateVisualization = false;
            _didUpdateOnce = true;
        }

        if(_didUpdateOnce && _webcamTexture.didUpdateThisFrame)
        {
            ReplacePreviewWithCameraTexture();
            FixAspectRatio();
            // A front camera is shown mirrored horizontally; the vertical flip follows what the
            // device reports.
            Flip(_webcamDevice.isFrontFacing, _webcamTexture.videoVerticallyMirrored);

            // disable fix schedule
            _updateVisualization = false;
            _didUpdateOnce = false;
        }
    }

    /// <summary>
    /// Adopt texture to webcam
    /// </summary>
    private void ReplacePreviewWithCameraTexture()
    {
        if(_webcamTexture != null && _image.texture != _webcamTexture)
        {
            _image.texture = _webcamTexture;
        }
    }

    /// <summary>
    /// AR fix
    /// </summary>
    private void FixAspectRatio()
    {
        // Example: an upright 720x1280 frame gives 0.5625. Update's width check keeps the height
        // from being zero here.
        FixAspectRatio((float)UprigthFrameWidth / (float)UprigthFrameHeight);
    }

    /// <summary>
    /// AR fix helper
    /// </summary>
    private void FixAspectRatio(float ratio)
    {
        _imageFitter.aspectRatio = ratio;
    }

    /// <summary>
    /// Flip for live stream - do not use for captured images - these are corrected on capture
    /// </summary>
    private void Flip(bool showMirrored, bool showUpsideDown)
    {
        // Stored so that zoom and captures apply the same flip as the preview.
        IsFlippedHorizontally = showMirrored;
        IsFlippedVertically = showUpsideDown;
        SetMaterialProperties(_image.material, RotationAngle, showMirrored, showUpsideDown);
    }

    /// <summary>
    /// Clean up
    /// </summary>
    private void CleanUpWebcam()
    {
        _isCameraActive = false;

        if(_webcamTexture != null)
        {
            _webcamTexture.Stop();
            Destroy(_webcamTexture);
            _webcamTexture = null;
        }
    }

    /// <summary>
    /// Clean up save textures in cache
    /// </summary>
    private void CleanUpSave()
    {
        if(_saveTexture != null)
        {
            Destroy(_saveTexture);
            _saveTexture = null;
        }

        if(_thumbTexture != null)
        {
            Destroy(_thumbTexture);
            _thumbTexture = null;
        }
    }

    /// <summary>
    /// Clean up preview textures in cache
    /// </summary>
    private void CleanUpPreview()
    {
        if(_renderTexture != null)
        {
            // Release frees the GPU memory before the object itself is destroyed.
            _renderTexture.Release();
            Destroy(_renderTexture);
            _renderTexture = null;
        }
    }

    /// <summary>
    /// The caller owns both textures: pass null to have them created, or pass them again to reuse
    /// them. They are never resized, so reused textures must already fit. scaling uses integer
    /// division, so 1280 / 3 gives 426, and 0 throws.
    /// </summary>
    public void GetInstantFrame(ref RenderTexture renderTexture, ref Texture2D saveTexture, int scaling = 1)
    {
        //get render texture
        if (renderTexture == null)
        {
            renderTexture = new RenderTexture(UprigthFrameWidth / scaling, UprigthFrameHeight / scaling, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        }
        else
        {
            renderTexture.DiscardContents();
        }

        //copy with material
        if (_blitMaterial != null)
        {
            //this is inverted for some reason
            if (_unMirrorOnCapture)
            {
                // Landscape decides which axis the unmirroring is applied to.
                SetMaterialProperties(_blitMaterial, RotationAngle, IsLandscape ? IsFlippedHorizontally : !IsFlippedHorizontally, IsLandscape ? !IsFlippedVertically : IsFlippedVertically);
            }
            else
            {
                SetMaterialProperties(_blitMaterial, RotationAngle, IsFlippedHorizontally, IsFlippedVertically);
            }

            Graphics.Blit(_webcamTexture, renderTexture, _blitMaterial);
        }
        else
        {
            Graphics.Blit(_webcamTexture, renderTexture);
        }

        // crop the image to the screen proportions;
        var newWidth = (Screen.width * renderTexture.height) / Screen.height;

        //just need even width - cheaper in compute for other stuff as well - alignment stuff
        if (newWidth % 2 != 0)
        {
            // Rounded up to an even width. Example: a 1170x2532 screen and a height of 1280 give
            // 591, which becomes 592.
            newWidth++;
        }

        // Centres the crop horizontally. Example: a width of 720 and newWidth 592 start at 64.
        var startingPoint = (renderTexture.width * 0.5f) - (newWidth * 0.5f);

        //get target
        if (saveTexture == null)
        {
            //just to initialize
            saveTexture = new Texture2D(newWidth, renderTexture.height, TextureFormat.RGB24, false);
        }

        //Read
        saveTexture.name = "instantFrame";
        RenderTexture.active = renderTexture;
        saveTexture.ReadPixels(new Rect(startingPoint, 0, newWidth, renderTexture.height), 0, 0);
        saveTexture.Apply();
        // ReadPixels reads from the active render texture, which is reset afterwards.
        RenderTexture.active = null;
    }

    /// <summary>
    /// Get Camera Image
    /// </summary>
    public void TakePictureAndGetTexture(Action<Texture2D> onPictureGenerated, bool pauseWhenRendered = false, bool reuseLastFrame = false)
    {
        // The texture handed out is the shared _saveTexture; the next capture overwrites it and
        // OnDestroy destroys it.
        StartCoroutine(GetFrameAsTextureRoutine(onPictureGenerated, pauseWhenRendered, reuseLastFrame));
    }

    /// <summary>
    /// Get Camera Image
    /// </summary>
    public void TakePictureAndGetPixels(Action<Color32[]> onPictureGenerated, bool pauseWhenRendered = false, bool reuseLastFrame = false)
    {
        StartCoroutine(GetFrameAsPixelsRoutine(onPictureGenerated, pauseWhenRendered, reuseLastFrame));
    }

    /// <summary>
    /// Save Camera Image
    /// </summary>
    public void SavePictureAsJPG(string path, string filename, Action<Texture2D> onPictureSaved, bool reuseLastFrame = false)
    {
        // Joined without a separator, so path must end with one, unlike the thumbnail overload,
        // which uses Path.Combine.
        SavePictureAsJPG(path + filename + ".jpg", onPictureSaved, reuseLastFrame);
    }

    /// <summary>
    /// Save Camera Image
    /// </summary>
    public void SavePictureAsJPG(string path, Action<Texture2D> onPictureSaved, bool reuseLastFrame = false)
    {
        // One save at a time; a call made while saving is dropped without any callback.
        if(_isSaving) return;

        _isSaving = true;
        string filepath = path;
        StartCoroutine(SavePictureAsJPGRoutine(filepath, onPictureSaved, reuseLastFrame));
    }

    /// <summary>
    /// Save Camera Image With Thumbnail
    /// </summary>
    public void SavePictureAsJPGWithThumbnail(string path, string filename, string thumbPath, string thumbFilename, int size, Action<Texture2D, Texture2D> onPictureSaved, Action onError, bool reuseLastFrame = false, bool pauseWhenRendered = false)
    {
        if(_isSaving) return;

        _isSaving = true;
        string filepath = Path.Combine(path, filename) + ".jpg";
        string thumbnailpath = Path.Combine(thumbPath, thumbFilename) + ".jpg";
        StartCoroutine(SavePictureAsJPGWithThumbnailRoutine(filepath, thumbnailpath, size, onPictureSaved, onError, reuseLastFrame, pauseWhenRendered));
    }

    /// <summary>
    /// Go!
    /// </summary>
    private IEnumerator GetFrameAsTextureRoutine(Action<Texture2D> callback, bool pauseWhenRendered = false, bool reuseLastFrame = false)
    {
        yield return GetFrameRoutine(pauseWhenRendered, reuseLastFrame);

        if (callback != null)
        {
            callback(_saveTexture);
        }
    }

    /// <summary>
    /// Go!
    /// </summary>
    private IEnumerator GetFrameAsPixelsRoutine(Action<Color32[]> callback, bool pauseWhenRendered = false, bool reuseLastFrame = false)
    {
        yield return GetFrameRoutine(pauseWhenRendered, reuseLastFrame);

        if(callback != null)
        {
            callback(_saveTexture.GetPixels32());
        }
    }

    /// <summary>
    /// Go!
    /// </summary>
    private IEnumerator GetFrameRoutine(bool pauseWhenRendered = false, bool reuseLastFrame = false)
    {
        // reuseLastFrame only works once a frame has been captured; otherwise a new one is taken
        // at the end of the frame, after rendering.
        if (!reuseLastFrame || _saveTexture == null)
        {
            yield return _waitForEndOfFrame;

            // blit the current frame into our texture
            BlitWebcamToPreviewTexture();

            // scale down the blitted texture and copy the pixels into a texture
            CopyPreviewToSaveTexture();
        }

        if(pauseWhenRendered)
        {
            // The webcam is paused before the preview is swapped to the still; a later
            // Enable(true) schedules a fix that puts the webcam texture back.
            Enable(false);
            FreezeOnSavedFrame();
        }
    }

    /// <summary>
    /// Freeze preview at final frame
    /// </summary>
    private void FreezeOnSavedFrame()
    {
        _image.texture = _saveTexture;
        // The saved texture is already cropped and upright, so its own proportions apply.
        FixAspectRatio((float)_saveTexture.width / (float)_saveTexture.height);

        if (_unMirrorOnCapture) //overwrite captured frame
        {
            // Rotation 0 and scale 1, because the capture blit already applied rotation and zoom.
            SetMaterialProperties(_image.material, 0, !IsLandscape, IsLandscape, 1.0f);
        }
        else
        {
            SetMaterialProperties(_image.material, 0, false, false, 1.0f);
        }
    }

    /// <summary>
    /// SaveToGalleryRoutine
    /// </summary>
    private IEnumerator SavePictureAsJPGRoutine(string filepath, Action<Texture2D> callback, bool reuseLastFrame = false)
    {
        if (!reuseLastFrame || _saveTexture == null)
        {
            yield return _waitForEndOfFrame;

            // blit the current frame into our texture
            BlitWebcamToPreviewTexture();

            // scale down the blitted texture and copy the pixels into a texture
            CopyPreviewToSaveTexture();

            // wait one frame because of this trouble: http://forum.unity3d.com/threads/glreadpixel-gotcha-warning.150471/
            yield return null;
        }

        // encode to bytes
        byte[] bytes = _saveTexture.EncodeToJPG();

        // wait
        yield return null;

        try
        {
            File.WriteAllBytes(filepath, bytes);
        }
        catch
        {
            // Cleared on a failed write too, so later saves are not blocked.
            _isSaving = false;
            throw;
        }

        if (callback != null)
        {
            callback(_saveTexture);
        }

        // Cleared only after the write and the callback.
        _isSaving = false;
    }

    /// <summary>
    /// Routine
    /// </summary>
    private IEnumerator SavePictureAsJPGWithThumbnailRoutine(string filepath, string thumbPath, int size, Action<Texture2D, Texture2D> callback, Action errorCallback, bool reuseLastFrame = false, bool pauseWhenRendered = false)
    {
        // Unlike the other routines, this one always waits for the end of the frame, even when it
        // reuses the last frame.
        yield return _waitForEndOfFrame;

        if (!reuseLastFrame || _saveTexture == null)
        {
            // blit the current frame into our texture
            BlitWebcamToPreviewTexture();

            // scale down the blitted texture and copy the pixels into a texture
            CopyPreviewToSaveTexture();
        }

        // The preview freezes before the thumbnail and encoding, so it shows the still during the
        // save.
        if (pauseWhenRendered)
        {
            Enable(false);
            FreezeOnSavedFrame();
        }

        // create a thumbnail version from it
        MakeThumbnail(ref _thumbTexture, size);

        // wait one frame because of this trouble: http://forum.unity3d.com/threads/glreadpixel-gotcha-warning.150471/
        yield return null;

        // Resizes the square crop made by MakeThumbnail, one frame after its ReadPixels.
        TextureScale.Point(_thumbTexture, size, size);

        // wait to be sure
        yield return null;

        // encode to bytes
        byte[] bytes = _saveTexture.EncodeToJPG();
        byte[] thumbBytes = _thumbTexture.EncodeToJPG();

        // wait to be sure
        yield return null;

        // get error?
        try
        {
            // write to taget path
            File.WriteAllBytes(filepath, bytes);
            // If only this write fails, the main picture stays on disk and the error callback
            // still runs.
            File.WriteAllBytes(thumbPath, thumbBytes);
        }
        catch
        {
            // call error
            if (errorCallback != null)
            {
                errorCallback();
            }

            // Cleared on failure too, so later saves are not blocked.
            _isSaving = false;
            yield break;
        }

        // call ready
        if (callback != null)
        {
            callback(_saveTexture, _thumbTexture);
        }

        _isSaving = false;
    }

    /// <summary>
    /// Transfers webcam to texture
    /// </summary>
    private void BlitWebcamToPreviewTexture()
    {
        // make sure we can write into our texture
        if(_renderTexture != null && (_renderTexture.width != UprigthFrameWidth || _renderTexture.height != UprigthFrameHeight))
        {
            // Released when the upright frame size has changed since it was created.
            CleanUpPreview();
        }

        if(_renderTexture == null)
        {
            // Created at the upright size of the current capture.
            _renderTexture = new RenderTexture(UprigthFrameWidth, UprigthFrameHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        }
        else
        {
            _renderTexture.DiscardContents();
        }

        // copy with material
        if(_blitMaterial != null)
        {
            if (_unMirrorOnCapture) //overwrite actual state
            {
                SetMaterialProperties(_blitMaterial, RotationAngle, IsLandscape ? IsFlippedHorizontally : !IsFlippedHorizontally, IsLandscape ? !IsFlippedVertically : IsFlippedVertically);
            }
            else
            {
                SetMaterialProperties(_blitMaterial, RotationAngle, IsFlippedHorizontally, IsFlippedVertically);
            }
            Graphics.Blit(_webcamTexture, _renderTexture, _blitMaterial);
        }
        else
        {
            Graphics.Blit(_webcamTexture, _renderTexture);
        }
    }

    /// <summary>
    /// Requires _renderTexture filled by BlitWebcamToPreviewTexture. Unlike GetInstantFrame, the
    /// width is not rounded to even.
    /// </summary>
    private void CopyPreviewToSaveTexture()
    {
        // crop the image to the screen proportions;
        var newWidth = (Screen.width * _renderTexture.height) / Screen.height;
        var startingPoint = (_renderTexture.width * 0.5f) - (newWidth*0.5f);

        // get target
        if (_saveTexture == null)
        {
            // just to initialize
            _saveTexture = new Texture2D(newWidth, _renderTexture.height, TextureFormat.ARGB32, false);
        }
        else if (_saveTexture.width != newWidth || _saveTexture.height != _renderTexture.height)
        {
            // Resized to match the current crop, as MakeThumbnail does with the thumbnail.
            _saveTexture.Resize(newWidth, _renderTexture.height, TextureFormat.ARGB32, false);
        }

        _saveTexture.name = "_saveTexture";
        RenderTexture.active = _renderTexture;
        _saveTexture.ReadPixels(new Rect(startingPoint, 0, newWidth, _renderTexture.height), 0, 0);
        _saveTexture.Apply();
        RenderTexture.active = null;
    }

    /// <summary>
    /// A square crop with the crop width as its side, centred on both axes. Example: for 720x1280
    /// and a width of 592, it starts at x 64, y 344.
    /// </summary>
    private void MakeThumbnail(ref Texture2D thumb, int size)
    {
        // crop the image to the screen proportions;
        var newWidth = (Screen.width * _renderTexture.height) / Screen.height;
        var startingPointX = (_renderTexture.width * 0.5f) - (newWidth * 0.5f);
        var startingPointY = (_renderTexture.height * 0.5f) - (newWidth * 0.5f);

        // get target
        if (thumb == null)
        {
            // just to initialize
            thumb = new Texture2D(newWidth, newWidth, TextureFormat.ARGB32, false);
        }
        else
        {
            // An existing thumbnail is resized on every call to match the current crop.
            thumb.Resize(newWidth, newWidth, TextureFormat.ARGB32, false);
        }

        thumb.name = "thumb";
        RenderTexture.active = _renderTexture;
        thumb.ReadPixels(new Rect(startingPointX, startingPointY, newWidth, newWidth), 0, 0);
        RenderTexture.active = null;
    }

    private void SetMaterialProperties(Material mat, float rotation, bool flipH, bool flipV)
    {
        // Example: zoom 1 gives a scale of 1, zoom 2 gives 0.5.
        float scaleFactor = 1f/_zoomFactor;
    
        SetMaterialProperties(mat, rotation, flipH, flipV, scaleFactor);
    }

    private void SetMaterialProperties(Material mat, float rotation, bool flipH, bool flipV, float scaleFactor)
    {
        // A negative scale on an axis flips that axis.
        Vector3 newScale = new Vector3(scaleFactor * (flipH ? -1 : 1), scaleFactor * (flipV ? -1 : 1), scaleFactor);
        Matrix4x4 newMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, rotation), newScale);
        // Both the preview material's shader and _blitMaterial's shader must declare
        // _TextureAdjustment.
        mat.SetMatrix("_TextureAdjustment", newMatrix);
    }
}
