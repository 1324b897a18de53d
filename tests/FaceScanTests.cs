/*
 * Runs the face scan end to end, with Host.HostMap routing vision.googleapis.com to a local
 * WebServicesServer. BuildScene writes the webcam image and sets the screen to its size. It then
 * starts AppNavigation and the front camera, and wires a FaceAnalizer with two-colour namers. Each
 * test steps the host until the ConfirmDetails scene loads, then checks marker positions, named
 * colours, saved prefs and the analytics event.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Firebase.Analytics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServices;
using Color = UnityEngine.Color;
using Xunit;

public class FaceScanTests : HostTest
{
    [Fact]
    public void ScanPlacesLandmarksNamesSampledColoursAndOpensConfirmDetails()
    {
        using (WebServicesServer server = new WebServicesServer())
        {
            server.Start(0);
            FaceAnalizer analizer = BuildScene(server.BaseUrl);
            CloudVisionRequest.AnnotateImageResponses reply = null;
            // The subscription is made before any step runs, so the reply that the landmark checks
            // compare against is captured.
            Get<CloudVisionRequest>(analizer, "_cloudVisionRequest").OnResponseSuccess += r => reply = r;

            Assert.True(StepUntil(() => SceneManager.GetSceneByName("ConfirmDetails").isLoaded));

            var landmarks = reply.responses[0].faceAnnotations[0].landmarks;
            // Each marker must sit at the position of its landmark index in the reply.
            Assert.Equal(landmarks[20].position, analizer._leftEye.rectTransform.localPosition);
            Assert.Equal(landmarks[1].position, analizer._rightEye.rectTransform.localPosition);
            Assert.Equal(landmarks[28].position, analizer._face_leftLimit.rectTransform.localPosition);
            Assert.Equal(landmarks[30].position, analizer.middleFrontPoint.rectTransform.localPosition);
            Assert.True(analizer._faceImage.enabled);

            // Eyes are blue rings on skin: the eye namer picks blue (2), the face namer light skin (11).
            Assert.Equal(2, PlayerPrefs.GetInt("eye_color", -1));
            Assert.Equal(11, PlayerPrefs.GetInt("skin_tone", -1));
            Assert.Equal(2, FaceAnalizer._namedEyeColor.Id);
            Assert.Equal(11, FaceAnalizer._namedFaceColor.Id);
            // The completion event must appear exactly once.
            Assert.Single(FirebaseAnalytics.LoggedEvents, e => e == "Face_Scan state=Completed");
        }
    }

    [Fact]
    public void WithNoVisionServerTheScanOpensConfirmDetailsWithoutColours()
    {
        // The server is started only to take its URL and is disposed before the scene is built, so
        // nothing answers the vision request.
        string closed;
        using (WebServicesServer server = new WebServicesServer())
        {
            server.Start(0);
            closed = server.BaseUrl;
        }
        BuildScene(closed);

        Assert.True(StepUntil(() => SceneManager.GetSceneByName("ConfirmDetails").isLoaded));
        // Without a reply, no colour is named and neither pref is written, yet the scan still
        // completes and logs the event.
        Assert.Null(FaceAnalizer._namedEyeColor);
        Assert.Null(FaceAnalizer._namedFaceColor);
        Assert.Equal(-1, PlayerPrefs.GetInt("eye_color", -1));
        Assert.Equal(-1, PlayerPrefs.GetInt("skin_tone", -1));
        Assert.Contains("Face_Scan state=Completed", FirebaseAnalytics.LoggedEvents);
    }

    private FaceAnalizer BuildScene(string visionUrl)
    {
        Directory.CreateDirectory(Root);
        string path = Path.Combine(Root, "face.png");
        // The 320×240 image is filled with skin colour (210, 160, 130). Two blue squares, 12
        // pixels wide (x 116–127 around 121.6, and 187–198… around 198.4) and 11 high (y 91–101),
        // mark the eyes.
        using (Image<Rgba32> image = new Image<Rgba32>(320, 240, new Rgba32(210, 160, 130)))
        {
            for (int y = 0; y < 240; y++)
            {
                for (int x = 0; x < 320; x++)
                {
                    if (System.Math.Min(System.Math.Abs(x - 121.6f), System.Math.Abs(x - 198.4f)) < 6 && System.Math.Abs(y - 96) < 6)
                    {
                        image[x, y] = new Rgba32(40, 90, 200);
                    }
                }
            }
            image.SaveAsPng(path);
        }
        Host.WebcamImage = path;
        Host.ScreenWidth = 320;
        Host.ScreenHeight = 240;
        Host.HostMap = "vision.googleapis.com=" + visionUrl;

        new GameObject("AppNavigation").AddComponent<AppNavigation>();
        Host.Run(0.2f);

        GameObject camera = Inactive("FrontCamera");
        FrontCamera front = camera.AddComponent<FrontCamera>();
        Set(front, "_image", Make<RawImage>("Preview"));
        Set(front, "_imageFitter", Make<AspectRatioFitter>("Fitter"));
        camera.SetActive(true);

        GameObject root = Inactive("FaceAnalizer");
        FaceAnalizer analizer = root.AddComponent<FaceAnalizer>();
        // Every public field of type UI.Image on FaceAnalizer gets a child Image named after the
        // field.
        foreach (FieldInfo field in typeof(FaceAnalizer).GetFields().Where(f => f.FieldType == typeof(UnityEngine.UI.Image)))
        {
            field.SetValue(analizer, Make<UnityEngine.UI.Image>(field.Name, root.transform));
        }
        Set(analizer, "_cloudVisionRequest", root.AddComponent<CloudVisionRequest>());
        Set(analizer, "scanProgressUITransition", Make<UITransitionAnimation>("Progress", root.transform));
        Set(analizer, "instructionsCanvasGroup", Make<CanvasGroup>("Instructions", root.transform));
        Set(analizer, "finalMessageCanvasGroup", Make<CanvasGroup>("Final", root.transform));
        // Skin (210, 160, 130) / 255 ≈ (0.82, 0.63, 0.51) matches the face namer's second colour,
        // id 11. Blue (40, 90, 200) / 255 ≈ (0.16, 0.35, 0.78) lies nearest the eye namer's second
        // colour, id 2.
        Set(analizer, "_eyeColorNamer", Namer(root, new Color(0.55f, 0.35f, 0.2f), new Color(0.15f, 0.35f, 0.8f)));
        Set(analizer, "_faceColorNamer", Namer(root, new Color(0.3f, 0.2f, 0.15f), new Color(0.82f, 0.63f, 0.51f), 10));
        root.SetActive(true);
        return analizer;
    }

    /// <summary>
    /// The namer's list holds the two colours with consecutive ids from firstId, each named "c"
    /// plus its id; firstId 10 gives c10 and c11.
    /// </summary>
    private static ColorNamer Namer(GameObject root, Color first, Color second, int firstId = 1)
    {
        ColorNamer namer = root.AddComponent<ColorNamer>();
        Set(namer, "_colors", new[] { first, second }
            .Select((c, i) => new NamedColor { Id = firstId + i, Name = "c" + (firstId + i), Color = c }).ToList());
        return namer;
    }
}
