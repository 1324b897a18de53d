/*
 * Captures a front-camera frame, sends it to Cloud Vision for face landmarks, and samples skin and
 * eye colour around the returned positions to pick named colours. Start waits two seconds, then
 * the camera callback copies the frame into a reused texture and registers the success and error
 * handlers before sending. On success the copy is flipped vertically and shown in _faceImage,
 * marker images are moved onto landmarks, and circular and ring-shaped pixel regions are gathered
 * into two lists whose averages go to the two ColorNamers. Success and error both end in
 * DelayToAnalyse, which fades the instructions, shows the final message and opens the
 * ConfirmDetails scene three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using DG.Tweening;

public class FaceAnalizer : MonoBehaviour
{
    [SerializeField]
    private TextAsset _jsonData;

    [SerializeField]
    private Texture _faceTexture;

    [SerializeField]
    private Texture2D _faceTexture2DTest;

    [SerializeField]
    private Texture _faceTexture2D;

    public Image _faceImage;

    [Header("Left Eye Images")]
    public Image _leftEye;

    public Image _leftEye_leftLimit;
    public Image _leftEye_upLimit;
    public Image _leftEye_rightLimit;
    public Image _leftEye_downLimit;

    [Header("Right Eye Images")]
    public Image _rightEye;

    public Image _rightEye_leftLimit;
    public Image _rightEye_upLimit;
    public Image _rightEye_rightLimit;
    public Image _rightEye_downLimit;

    [Header("MidPoints Eyes")]
    public Image _midPointEyes;

    [Header("Nose")]
    public Image _nose_leftLimit;
    public Image _nose_rightLimit;

    [Header("FaceLimit")]
    public Image _face_leftLimit;
    public Image _face_rightLimit;

    [Header("Middle Front Point")]
    public Image middleFrontPoint;

    [Header("Analize Area")]
    public Image _analizeArea_leftCheek;
    public Image _analizeArea_rightCheek;
    public Image _analizeArea_forehead;

    const string GOOGLE_VISION_API_KEY = "YOUR_GOOGLE_VISION_API_KEY";
    const string GOOGLE_VISION_PATH = "https://vision.googleapis.com/v1/images:annotate?key=";

    [SerializeField]
    private CloudVisionRequest _cloudVisionRequest;

    [SerializeField]
    UITransitionAnimation scanProgressUITransition;

    [SerializeField]
    private CanvasGroup instructionsCanvasGroup;

    [SerializeField]
    private CanvasGroup finalMessageCanvasGroup;

    private Texture2D _faceTextureRequested = null;

    /// <summary>
    /// Results shared statically. Start and the error path reset both to null, and only
    /// DefineColorNames assigns them.
    /// </summary>
    public static NamedColor _namedEyeColor;
    public static NamedColor _namedFaceColor;

    [SerializeField]
    private ColorNamer _eyeColorNamer;
    [SerializeField]
    private ColorNamer _faceColorNamer;

    /// <summary>
    /// AnalizeFace overwrites this with the distance between landmarks 6 and 30 before any area
    /// scan uses it as the squared-distance threshold.
    /// </summary>
    float areaCheek = 1f;

    [SerializeField]
    private WWWRequest wwwRequest = new WWWRequest();

    int radiusSquared = 20;

    /// <summary>
    /// Sample buffers filled by AnalizeEye and AnalizeArea. Both eyes feed one list and both cheeks
    /// feed the other, and each list is averaged once in DefineColorNames.
    /// </summary>
    List<Color32> eyeColorList = new List<Color32>();
    List<Color32> cheekColorList = new List<Color32>();

    private void Start()
    {
        finalMessageCanvasGroup.alpha = 0;

        _namedEyeColor = null;
        _namedFaceColor = null;

        _faceImage.enabled = false;
        StartCoroutine(DelayToRequestFrame());
    }

    private IEnumerator DelayToRequestFrame()
    {
        yield return new WaitForSeconds(2);

        RequestFrame();
    }

    private void RequestFrame()
    {
        FrontCamera.Instance.TakePictureAndGetTexture(OnPictureGenerated);
    }

    private void OnPictureGenerated(Texture2D texture)
    {
        // The copy is created once and then reused. It is resized only when a new frame's size
        // differs, because SetPixels32 needs an array whose length matches the texture's pixel
        // count.
        if (_faceTextureRequested == null)
        {
            _faceTextureRequested = new Texture2D(texture.width, texture.height, texture.format, false);
        }
        else if (_faceTextureRequested.width != texture.width || 
            _faceTextureRequested.height != texture.height)
        {
            _faceTextureRequested.Resize(texture.width, texture.height); 
        }

        _faceTextureRequested.SetPixels32(texture.GetPixels32());

        // Handlers are attached on every frame request. The success handler detaches itself when
        // it runs.
        _cloudVisionRequest.OnResponseSuccess += OnCloudVisionResponseComplete;
        _cloudVisionRequest.OnResponseError += OnCloudVisionResponseError;
        _cloudVisionRequest.SendCaptureOutside(_faceTextureRequested);
    }

    void OnCloudVisionResponseComplete(CloudVisionRequest.AnnotateImageResponses _response)
    {
        _faceImage.enabled = true;

        // Texture rows start at the bottom, while landmark y counts down from the top of the
        // image. Flipping lines the two up: with height 480, row 0 swaps with row 479.
        // The unflipped copy this component made is released once replaced.
        Texture2D unflipped = _faceTextureRequested;
        _faceTextureRequested = FlipTexture(unflipped);
        // The test texture is skipped because SendDataToCloudVision assigns it directly, so it was
        // never a copy made by OnPictureGenerated.
        if (unflipped != _faceTexture2DTest)
        {
            Destroy(unflipped);
        }

        // A zero pivot puts the sprite's origin at its bottom-left corner.
        Sprite _faceSprite = Sprite.Create(
            _faceTextureRequested,
            new Rect(Vector2.zero, new Vector2(_faceTextureRequested.width, _faceTextureRequested.height)),
            Vector2.zero);

        _faceImage.sprite = _faceSprite;

        _cloudVisionRequest.OnResponseSuccess -= OnCloudVisionResponseComplete;
        // Expects at least one response holding at least one face. Only the first face is
        // analysed.
        AnalizeFace(_faceTextureRequested, _response.responses[0].faceAnnotations[0]);
    }

    void OnCloudVisionResponseError()
    {
        // With both results cleared nothing reaches PlayerPrefs, but the flow still continues
        // through DelayToAnalyse to the next scene.
        _namedEyeColor = null;
        _namedFaceColor = null;

        Debug.Log("RESPOSNE ERROR!");
        _cloudVisionRequest.OnResponseSuccess -= OnCloudVisionResponseComplete;
        StartCoroutine(DelayToAnalyse());
    }

    /// <summary>
    /// Builds a new texture with its rows reversed, copying every pixel through GetPixel and
    /// SetPixel, so the cost grows with width times height. The original is left unchanged.
    /// </summary>
    Texture2D FlipTexture(Texture2D original)
    {
        Texture2D flipped = new Texture2D(original.width, original.height);

        int xN = original.width;
        int yN = original.height;

        for (int i = 0; i < xN; i++)
        {
            for (int j = 0; j < yN; j++)
            {
                flipped.SetPixel(i, yN - j - 1, original.GetPixel(i, j));
            }
        }
        flipped.Apply();

        return flipped;
    }

    /// <summary>
    /// Sends the serialized test texture in place of a camera frame, bypassing FrontCamera.
    /// </summary>
    void SendDataToCloudVision()
    {
        _faceTextureRequested = _faceTexture2DTest;

        _cloudVisionRequest.SendCaptureOutside(_faceTextureRequested);
        _cloudVisionRequest.OnResponseSuccess += OnCloudVisionResponseComplete;
    }

    /// <summary>
    /// Landmark coordinates are used unscaled as local positions for the marker images. The derived
    /// sample centres and radii below then drive four full-texture scans.
    /// </summary>
    public void AnalizeFace(Texture2D _imageTexture, CloudVisionRequest.FaceAnnotation _data)
    {
        _faceTexture2D = _imageTexture;


        SetImagePos(_leftEye, _data.landmarks[20].position);

        SetImagePos(_leftEye_leftLimit, _data.landmarks[17].position);
        SetImagePos(_leftEye_upLimit, _data.landmarks[16].position);
        SetImagePos(_leftEye_rightLimit, _data.landmarks[19].position);
        SetImagePos(_leftEye_downLimit, _data.landmarks[18].position);
        SetImagePos(_nose_leftLimit, _data.landmarks[14].position);

        SetImagePos(_rightEye, _data.landmarks[1].position);

        SetImagePos(_rightEye_leftLimit, _data.landmarks[24].position);
        SetImagePos(_rightEye_upLimit, _data.landmarks[21].position);
        SetImagePos(_rightEye_rightLimit, _data.landmarks[22].position);
        SetImagePos(_rightEye_downLimit, _data.landmarks[23].position);
        SetImagePos(_nose_rightLimit, _data.landmarks[13].position);

        SetImagePos(_midPointEyes, _data.landmarks[6].position);

        SetImagePos(_face_leftLimit, _data.landmarks[28].position);
        SetImagePos(_face_rightLimit, _data.landmarks[29].position);
        SetImagePos(middleFrontPoint, _data.landmarks[30].position);

        // Each cheek centre is the midpoint between a nose landmark and a face-limit landmark. For
        // example, 14 at (100,200) and 28 at (60,220) give (80,210).
        Vector2 leftCheekPos = _data.landmarks[14].position + (_data.landmarks[28].position - _data.landmarks[14].position) / 2;
        Vector2 rightCheekPos = _data.landmarks[13].position + (_data.landmarks[29].position - _data.landmarks[13].position) / 2;
        // The forehead point is landmark 30 pushed further away from landmark 6 by half their gap.
        // For example, 6 at (200,300) and 30 at (200,250) give (200,225).
        Vector2 foreheadPos = _data.landmarks[30].position - (_data.landmarks[6].position - _data.landmarks[30].position) / 2;

        // Squared pixel distances are compared against this value. A distance of 50 therefore
        // takes pixels within about 7.07 of a cheek centre.
        areaCheek = (_data.landmarks[6].position - _data.landmarks[30].position).magnitude;
        // The eye band comes from the vertical gap between the upLimit and downLimit landmarks. A
        // gap of 20 gives bounds of 6 and 24, which are compared with squared distance, so the
        // ring spans roughly 2.45 to 4.90 pixels from the eye landmark.
        float eyeScanRadius = System.Math.Abs(_data.landmarks[18].position.y - _data.landmarks[16].position.y);
        
        Debug.Log("EYE SCAN RADIO: " + eyeScanRadius);
        float eyeMinDistance = eyeScanRadius * 0.3f;
        float eyeMaxDistance = eyeScanRadius * 1.2f;

        // Order matters here because each scan paints its pixels green after reading them. Any
        // region overlapping an earlier one therefore samples green there.
        AnalizeArea(leftCheekPos, areaCheek, "Left Cheeck");
        AnalizeArea(rightCheekPos, areaCheek, "Right Cheeck");

        AnalizeEye(eyeMinDistance, eyeMaxDistance, _data.landmarks[20].position, areaCheek, "Left eyes");
        AnalizeEye(eyeMinDistance, eyeMaxDistance, 
            _data.landmarks[1].position, areaCheek, "Right Cheeck");

        SetImagePos(_analizeArea_leftCheek, leftCheekPos);
        SetImagePos(_analizeArea_rightCheek, rightCheekPos);
        SetImagePos(_analizeArea_forehead, foreheadPos);

        // This must follow all four scans, since it averages the lists they filled.
        DefineColorNames();
    }

    void DefineColorNames()
    {
        Color finalFaceColor = GetAverageColor(cheekColorList);
        Color finalEyeColor = GetAverageColor(eyeColorList);

        _eyeColorNamer._testCompareColor = finalEyeColor;
        _faceColorNamer._testCompareColor = finalFaceColor;

        _namedEyeColor = _eyeColorNamer.GetCloserColor(finalEyeColor);
        _namedFaceColor = _faceColorNamer.GetCloserColor(finalFaceColor);

        // Stores the chosen entries' Ids so they persist beyond this scene.
        PlayerPrefs.SetInt("eye_color", _namedEyeColor.Id);
        PlayerPrefs.SetInt("skin_tone", _namedFaceColor.Id);

        Debug.Log("Eye color: " + _namedEyeColor.Name);
        Debug.Log("Face color: " + _namedFaceColor.Name);

        StartCoroutine(DelayToAnalyse());
    }

    /// <summary>
    /// Converts each Color32 to a 0–1 Color and averages per channel. For example, (255,0,0) and
    /// (0,0,255) give (0.5,0,0.5). Alpha is 1 from the three-argument constructor. An empty list
    /// divides 0 by 0 and yields NaN channels.
    /// </summary>
    Color GetAverageColor(List<Color32> _colorList)
    {
        float r = 0;
        float g = 0;
        float b = 0;

        for (int i = 0; i < _colorList.Count; i++)
        {
            Color color = _colorList[i];
            r += color.r;
            g += color.g;
            b += color.b;
        }

        Color averageColor = new Color(r / _colorList.Count, g / _colorList.Count, b / _colorList.Count);
        return averageColor;
    }

    /// <summary>
    /// Reached from both the success and error paths, so analytics reports a completed scan and the
    /// scene changes either way.
    /// </summary>
    IEnumerator DelayToAnalyse()
    {
        yield return new WaitForSeconds(2);

        OnAnalizeComplete();

        instructionsCanvasGroup
            .DOFade(0, .5f)
            .OnComplete(OnInstructionExit);

        scanProgressUITransition.PlayOutroAnimation();

        yield break;
    }

    /// <summary>
    /// Chained from the instruction fade's OnComplete, so the final message fades in only after the
    /// instructions are gone.
    /// </summary>
    void OnInstructionExit()
    {
        finalMessageCanvasGroup.DOFade(1, .5f);

        StartCoroutine(DropFinalMessage());
    }

    IEnumerator DropFinalMessage()
    {
        yield return new WaitForSeconds(3);

        AppNavigation.Instance.OpenScene("ConfirmDetails");
        yield break;
    }

    private void SetImagePos(Image _image, Vector2 _pos)
    {
        _image.rectTransform.localPosition = _pos;
    }

    /// <summary>
    /// Checks every pixel and keeps those whose squared distance from _center is at most
    /// _radiusSquared. Kept pixels are added to cheekColorList and then painted green. Apply
    /// uploads the change, and because this texture also backs _faceImage's sprite, the marked area
    /// shows on screen.
    /// </summary>
    public void AnalizeArea(Vector2 _center, float _radiusSquared, string analizeTag)
    {
        for (int i = 0; i < _faceTexture2D.width; i++)
        {
            for (int j = 0; j < _faceTexture2D.height; j++)
            {
                double dx = i - _center.x;
                double dy = j - _center.y;
                double distance_squared = dx * dx + dy * dy;
                if (distance_squared <= _radiusSquared)
                {
                    cheekColorList.Add((_faceTexture2D as Texture2D).GetPixel(i, j));
                    (_faceTexture2D as Texture2D).SetPixel(i, j, Color.green);
                }
            }
        }
        (_faceTexture2D as Texture2D).Apply();
    }

    /// <summary>
    /// Performs the same full scan as AnalizeArea, but keeps pixels whose squared distance lies
    /// between the two bounds inclusive, which forms a ring around the eye landmark, and adds them
    /// to eyeColorList.
    /// </summary>
    public void AnalizeEye(float minDistanceSquared, float maxDistanceSquared, Vector2 _center, float _radiusSquared, string analizeTag)
    {
        for (int i = 0; i < _faceTexture2D.width; i++)
        {
            for (int j = 0; j < _faceTexture2D.height; j++)
            {
                double dx = i - _center.x;
                double dy = j - _center.y;
                double distance_squared = dx * dx + dy * dy;
                if (distance_squared >= minDistanceSquared && distance_squared <= maxDistanceSquared)
                {
                    eyeColorList.Add((_faceTexture2D as Texture2D).GetPixel(i, j));
                    (_faceTexture2D as Texture2D).SetPixel(i, j, Color.green);
                }
            }
        }
        (_faceTexture2D as Texture2D).Apply();
    }

    void OnAnalizeComplete()
    {
        AnalyticsWrapper.ReportCompletedFaceScan();
    }
}
