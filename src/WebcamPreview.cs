/*
 * Shows the device camera feed in a RawImage and captures still frames from it, correcting
 * rotation, mirroring, zoom and aspect ratio. Start builds one WebCamTexture for the last listed
 * device and one for the first, then plays the one picked by the back-camera flag. A change of
 * camera or zoom only sets a flag. Once the texture width reaches 100, Update waits for one fresh
 * frame and applies the corrections on the next fresh frame, either through a material matrix or
 * through transform rotation and scale. TakePicture pauses the cameras and, at end of frame, blits
 * the corrected feed into a temporary render texture. It then crops that texture to the screen
 * aspect and freezes the preview on the result.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An object representation of a preview.
/// It blits itself onto a texture to perform corrections.
/// Such as when device returns a flipper or rotated version of what we want
/// </summary>
public class WebcamPreview : MonoBehaviour
{
    //---------------------------------------------------------------------------//
    // INSPECTOR SETTING
    //---------------------------------------------------------------------------//
    
    [Header("Options")]
    [SerializeField] private int _appTargetFramerate = 30;

    
    /// <summary>
    /// Requested capture size passed to both WebCamTexture constructors; the Frame and Uprigth
    /// properties read the texture's own size instead of these values.
    /// </summary>
    [Header("Frame Size")]
    [SerializeField] private int _frameWidth = 1280;
    [SerializeField] private int _frameHeight = 720;

    /// <summary>
    /// Picks which texture ActivateCamera plays; SwitchCamera toggles it.
    /// </summary>
    [SerializeField] private bool _activeBackCamera;
    /// <summary>
    /// When set, a still taken with the front camera is shown with no orientation flip, while a
    /// still from the back camera always gets one.
    /// </summary>
    [SerializeField] private bool _freezeOnFixed;
    [Header("Preview")]
    [SerializeField] private RawImage _image;
    [SerializeField] private RectTransform _imageParent;
    [SerializeField] private AspectRatioFitter _imageFitter;

    /// <summary>
    /// When _useMaterial is true, rotation, mirroring and zoom go into the _TextureAdjustment
    /// matrix of _displayMaterial; when it is false, they go into the image and parent transforms.
    /// </summary>
    [Header("Preview Method")]
    [SerializeField] private bool _useMaterial;
    [SerializeField] private Material _displayMaterial;

    [Header("Zoom")]
    [SerializeField] private float _maxAllowedZoom = 2f;

    [Header("Save Correction")]
    [SerializeField] private Material _blitMaterial;


    /// <summary>
    /// Set once in Awake; the camera methods return early when no camera device exists.
    /// </summary>
    private bool ShouldntRun => _noDevicesFound;

    // the device's cameras
    private WebCamDevice _frontCameraDevice;
    private WebCamDevice _backCameraDevice;

    // the device's active camera
    private WebCamDevice _activeCameraDevice;

    // the camera's texture
    private WebCamTexture _frontCameraTexture;
    private WebCamTexture _backCameraTexture;

    // the device active camera's texture
    private WebCamTexture _activeCameraTexture;

    private bool _noDevicesFound;
    private bool _isApplicationPaused;
    private bool _isCameraActive;
    /// <summary>
    /// _updateVisualization marks a pending correction, and _didUpdateOnce marks that one fresh
    /// frame has arrived since that request.
    /// </summary>
    private bool _updateVisualization;
    private bool _didUpdateOnce;
    /// <summary>
    /// A value of 1 means no zoom; ApplyZoom keeps it between 1 and _maxAllowedZoom.
    /// </summary>
    private float _zoomFactor = 1;

    private YieldInstruction _waitForEndOfFrame = new WaitForEndOfFrame();
    /// <summary>
    /// Capture texture reused across pictures and destroyed in OnDestroy.
    /// </summary>
    private Texture2D _screenshot;

    private OrientationCheck _orientationChecker;

    public bool IsFlippedVertically { get; protected set; }
    public bool IsFlippedHorizontally { get; protected set; }
    /// <summary>
    /// Reads the orientation from an OrientationCheck on the same object, which is fetched on first
    /// use.
    /// </summary>
    public bool IsLandscape
    {
        get
        {
            if (_orientationChecker == null)
            {
                _orientationChecker = GetComponent<OrientationCheck>();
            }

            var orientation = _orientationChecker.PhoneOrientation;
            return orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
        }
    }
    public int RotationAngle => _activeCameraTexture == null ? 0 : _activeCameraTexture.videoRotationAngle;
    public int FrameWidth => _activeCameraTexture == null ? 0 : _activeCameraTexture.width;
    public int FrameHeight => _activeCameraTexture == null ? 0 : _activeCameraTexture.height;
    /// <summary>
    /// Frame size after it is turned upright: a 1280x720 texture reported at 90 degrees gives width
    /// 720 and height 1280.
    /// </summary>
    public int UprigthFrameWidth => _activeCameraTexture == null ? 0 : (AreWidthAndHeightSwapped ? _activeCameraTexture.height : _activeCameraTexture.width);
    public int UprigthFrameHeight => _activeCameraTexture == null ? 0 : (AreWidthAndHeightSwapped ? _activeCameraTexture.width : _activeCameraTexture.height);

    /// <summary>
    /// True for 90 and 270 in either sign; at 0 and 180 the sides keep their places.
    /// </summary>
    public bool AreWidthAndHeightSwapped => Mathf.Abs(RotationAngle) == 270 || Mathf.Abs(RotationAngle) == 90;

    private void Awake()
    {
        // Computed before Start so that ShouldntRun is ready for any method called later.
        _noDevicesFound = WebCamTexture.devices == null || WebCamTexture.devices.Length == 0;
        }

    private void Start()
    {
        Application.targetFrameRate = _appTargetFramerate;

        if (_useMaterial)
        {
            _image.material = _displayMaterial;
        }
        // An instant fade to transparent keeps the image hidden until a camera starts; with no
        // devices it stays hidden.
        FadeOut(0);

        if (ShouldntRun)
        {
            return;
        }

        // The last listed device is taken as front and the first as back; with a single device,
        // both textures use that same device.
        _frontCameraDevice = WebCamTexture.devices.Last();
        _backCameraDevice = WebCamTexture.devices.First();

        _frontCameraTexture = new WebCamTexture(_frontCameraDevice.name, _frameWidth, _frameHeight);
        _backCameraTexture = new WebCamTexture(_backCameraDevice.name, _frameWidth, _frameHeight);


        ActivateCamera();
        FadeIn();
    }

    private void Update()
    {
        // _isCameraActive is checked before the width, so a texture that was never created is not
        // read; a width below 100 is treated as the texture having no real frames yet.
        if (_isApplicationPaused || !_isCameraActive || _activeCameraTexture.width < 100)
        {
            return;
        }

        UpdateVisualization();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (_activeCameraTexture != null)
            {
                _activeCameraTexture.Pause();
            }
        }
        else
        {
            if (_activeCameraTexture != null)
            {
                // On resume the texture is restarted and then paused again if the preview was
                // disabled, so a disabled camera stays paused.
                _activeCameraTexture.Play();
                if(!_isCameraActive)
                    _activeCameraTexture.Pause();
            }
        }

        _isApplicationPaused = pauseStatus;
    }

    private void OnDestroy()
    {
        // Stops and releases the camera textures and the capture texture when the preview goes
        // away.
        _isCameraActive = false;

        if (_activeCameraTexture != null)
        {
            _activeCameraTexture.Stop();
            Destroy(_activeCameraTexture);
            _activeCameraTexture = null;
        }

        if (_frontCameraTexture != null)
        {
            _frontCameraTexture.Stop();
            Destroy(_frontCameraTexture);
            _frontCameraTexture = null;
        }

        if (_backCameraTexture != null)
        {
            _backCameraTexture.Stop();
            Destroy(_backCameraTexture);
            _backCameraTexture = null;
        }

        if (_screenshot != null)
        {
            Destroy(_screenshot);
        }
        _screenshot = null;
    }

    /// <summary>
    /// DOTween alpha tweens on the image, lasting 0.2 seconds by default.
    /// </summary>
    public void FadeIn(float time = 0.2f)
    {
        _image.DOFade(1, time);
    }

    public void FadeOut(float time = 0.2f)
    {
        _image.DOFade(0, time);
    }

    public void ActivateCamera()
    {
        if (ShouldntRun)
        {
            return;
        }

        // This is only a reference swap, because both textures already exist from Start.
        if (_activeBackCamera)
        {
            _activeCameraTexture = _backCameraTexture;
            _activeCameraDevice = _backCameraDevice;
        }
        else
        {
            _activeCameraTexture = _frontCameraTexture;
            _activeCameraDevice = _frontCameraDevice;
        }

        _activeCameraTexture.Play();
        _isCameraActive = true;

        // The size and rotation of the new stream may not be known yet, so corrections wait for
        // fresh frames.
        ApplyVisualFixOnNextUpdate();
    }

    public void StopCameras()
    {
        if (ShouldntRun)
        {
            return;
        }

        // Unlike Enable(false), which pauses, this stops the textures, and ActivateCamera is
        // needed to restart them.
        _frontCameraTexture.Stop();
        _backCameraTexture.Stop();
        _activeCameraTexture.Stop();
        _isCameraActive = false;
    }
    
    public void Enable(bool value)
    {
        if (ShouldntRun)
        {
            return;
        }
        
        if (value)
        {
            ActivateCamera();
        }
        else
        {
            // Setting _isCameraActive to false also halts Update's corrections and makes ApplyZoom
            // return early.
            _frontCameraTexture.Pause();
            _backCameraTexture.Pause();
            _activeCameraTexture.Pause();
            _isCameraActive = false;
        }
    }    

    public void SwitchCamera()
    {
        if (ShouldntRun)
        {
            return;
        }

        // The flag is flipped before ActivateCamera, which reads it to pick the other texture.
        _activeBackCamera = !_activeBackCamera;

        if (_activeCameraTexture != null)
        {
            _activeCameraTexture.Stop();
        }

        ActivateCamera();
    }

    public void ApplyZoom(float zoomFactor)
    {
        if (!_isCameraActive)
        {
            return;
        }

        // With _maxAllowedZoom at 2, a request of 3 gives 2 and a request of 0.5 gives 1.
        _zoomFactor = Mathf.Clamp(zoomFactor, 1, _maxAllowedZoom);

        ApplyVisualFixOnNextUpdate();
    }

    private void ApplyVisualFixOnNextUpdate()
    {
        _updateVisualization = true;
        _didUpdateOnce = false;
    }

    private void UpdateVisualization()
    {
        // On the first fresh frame after a request the code only records it and returns, so the
        // corrections are computed on the next fresh frame; frames with no camera update change
        // nothing.
        if (_updateVisualization && _activeCameraTexture.didUpdateThisFrame)
        {
            _updateVisualization = false;
            _didUpdateOnce = true;
            return;
        }

        if (_didUpdateOnce && _activeCameraTexture.didUpdateThisFrame)
        {
            ReplacePreviewWithCameraTexture();

            // if viewing raw Without Material
            if (!_useMaterial)
            {
                // With a material, the rotation goes into the shader matrix inside Flip instead.
                CompensateRotation();
            }

            Flip(_activeCameraDevice.isFrontFacing, _activeCameraTexture.videoVerticallyMirrored);
            FixAspectRatio();

            _didUpdateOnce = false;
            _updateVisualization = false;
        }
    }

    private void ReplacePreviewWithCameraTexture()
    {
        if (_activeCameraTexture != null)
        {
            _image.texture = _activeCameraTexture;
        }
    }

    /// <summary>
    /// Rotates the image by the reported angle and, for quarter turns, scales it by height over
    /// width; for example, 1280x720 at 90 degrees with zoom 2 gives 0.5625 x 2 = 1.125.
    /// </summary>
    private void CompensateRotation()
    {
        _image.rectTransform.localRotation = Quaternion.AngleAxis(RotationAngle, Vector3.back);
        int absAngle = Mathf.Abs(RotationAngle);
        float upSacle = (absAngle == 90 || absAngle == 270) ? (float)FrameHeight / FrameWidth : 1;
        _image.rectTransform.localScale = Vector3.one * upSacle * _zoomFactor;
    }

    private void FixAspectRatio()
    {
        // The material path rotates inside the shader, so the upright ratio applies; the transform
        // path rotates the rect itself, so the unrotated ratio applies.
        var ratio = _useMaterial ? (float)UprigthFrameWidth / UprigthFrameHeight : (float)FrameWidth / FrameHeight;
        FixAspectRatio(ratio);
    }
    private void FixAspectRatio(float ratio)
    {
        // The fitter is on only long enough for a forced canvas update to apply the ratio, then
        // turned off so it stops resizing the rect.
        _imageFitter.enabled = true;
        _imageFitter.aspectRatio = ratio;
        Canvas.ForceUpdateCanvases();
        _imageFitter.enabled = false;
    }

    private void Flip(bool showMirrored, bool showUpsideDown)
    {
        IsFlippedHorizontally = showMirrored;
        IsFlippedVertically = showUpsideDown;

        // apply visual flip
        if (_useMaterial)
        {
            SetMaterialProperties(_image.material, RotationAngle, showMirrored, showUpsideDown);
        }
        else
        {
            // Mirroring through the parent's negative scale keeps it apart from the rotation and
            // zoom set on the image itself.
            _imageParent.localScale = Vector3.right * (showMirrored ? -1 : 1) + Vector3.up * (showUpsideDown ? -1 : 1);
        }
    }

    public void TakePicture()
    {
        if (ShouldntRun || _activeCameraTexture.width < 100)
        {
            return;
        }

        // Pauses the feed so the preview stops while the capture runs.
        Enable(false);

        StartCoroutine(TakePictureAtEndOfFrame());
    }

    private IEnumerator TakePictureAtEndOfFrame()
    {
        // Sized to the upright frame, because the blit below draws the rotation already undone.
        var tempRenderTexture = RenderTexture.GetTemporary(UprigthFrameWidth, UprigthFrameHeight, 0, RenderTextureFormat.ARGB32);

        // make a screenshot, cropped and uncopressed
        var adjustedWidth = tempRenderTexture.height * (Screen.width) / (Screen.height);
        var adjustedXStart = (tempRenderTexture.width) * 0.5f - (adjustedWidth) * 0.5f;

        // Created on the first capture and reused afterwards, resized when the crop size changes.
        if (_screenshot == null)
        {
            _screenshot = new Texture2D(adjustedWidth, tempRenderTexture.height, TextureFormat.ARGB32, false);
        }
        else if (_screenshot.width != adjustedWidth || _screenshot.height != tempRenderTexture.height)
        {
            _screenshot.Resize(adjustedWidth, tempRenderTexture.height, TextureFormat.ARGB32, false);
        }
        _screenshot.name = "Screenshot_" + Time.time;

        // The blit and the readback run after the current frame has rendered.
        yield return _waitForEndOfFrame;

        // The preview's flips are reused with one axis inverted by orientation: in portrait the
        // horizontal flip is inverted, and in landscape the vertical one is.
        SetMaterialProperties(_blitMaterial, RotationAngle, IsLandscape ? IsFlippedHorizontally : !IsFlippedHorizontally, IsLandscape ? !IsFlippedVertically : IsFlippedVertically);

        Graphics.Blit(_activeCameraTexture, tempRenderTexture, _blitMaterial);

        // ReadPixels copies from the active render texture, so it is set here and cleared after
        // the copy.
        RenderTexture.active = tempRenderTexture;
        _screenshot.ReadPixels(new Rect(adjustedXStart, 0, adjustedWidth, tempRenderTexture.height), 0, 0);
        _screenshot.Apply();
        RenderTexture.active = null;

        RenderTexture.ReleaseTemporary(tempRenderTexture);

        FreezeOnSavedFrame();
    }

    private void FreezeOnSavedFrame()
    {
        // The stored image is already rotated, so it is shown at its own ratio with rotation 0 and
        // scale factor 1.
        _image.texture = _screenshot;
        FixAspectRatio((float)_screenshot.width / _screenshot.height);

        if (_useMaterial)
        {
            if (!_freezeOnFixed || _activeBackCamera)
            {
                SetMaterialProperties(_image.material, 0, !IsLandscape, IsLandscape, 1);
            }
            else
            {
                SetMaterialProperties(_image.material, 0, false, false, 1);
            }
        }
        else
        {
            _image.rectTransform.localRotation = Quaternion.identity;
            _image.rectTransform.localScale = Vector3.one;

            if (!_freezeOnFixed || _activeBackCamera)
            {
                Flip(!IsLandscape, IsLandscape);
            }
            else
            {
                Flip(false, false);
            }
        }
    }

    private void SetMaterialProperties(Material mat, float rotation, bool flipH, bool flipV)
    {
        // Zoom becomes the inverse scale in the matrix, so zoom 2 gives a scale factor of 0.5.
        float scaleFactor = 1.0f / _zoomFactor;
        SetMaterialProperties(mat, rotation, flipH, flipV, scaleFactor);
    }
    private void SetMaterialProperties(Material mat, float rotation, bool flipH, bool flipV, float scaleFactor)
    {
        // Each flip negates one axis of the scale, which is combined with a Z rotation and stored
        // as _TextureAdjustment.
        Vector3 scale = new Vector3(scaleFactor * (flipH ? -1 : 1), scaleFactor * (flipV ? -1 : 1), scaleFactor);
        Matrix4x4 mat1 = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, rotation), scale);
        mat.SetMatrix("_TextureAdjustment", mat1);
    }
}
