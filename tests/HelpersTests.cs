/*
 * Covers the app's small helpers. RequestGet and RequestGetOld are run against a local
 * WebServicesServer, file URLs and a closed port, and the tests check which callback each outcome
 * reaches. FaceDrawer is fed inline Vision JSON and colour tag lists, and VisionResponseConverter
 * and ImageConvert are checked on known values. A batch of small components is then driven through
 * reflection, Host inputs and direct trigger calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using FrostweepGames.Plugins.GoogleCloud.Vision;
using TMPro;
using UnityEngine;
using VisionAPIData;
using WebServices;
using Xunit;
using Color = UnityEngine.Color;

public class HelpersTests : HostTest
{
    /// <summary>
    /// The data folder beside the test binaries holds the same files the local server serves, so
    /// responses can be compared byte for byte.
    /// </summary>
    private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>
    /// Binding port 0 makes the OS pick a free port; stopping the listener straight away leaves a
    /// port on which connections are refused.
    /// </summary>
    private static string ClosedPortUrl()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port + "/media/2.jpg";
    }

    [Fact]
    public void RequestHelpersHandTheBodyToTheirCallbackAndFailuresToTheErrorOnes()
    {
        using (WebServicesServer server = new WebServicesServer())
        {
            // Port 0 lets the server take any free port; BaseUrl then carries the real one.
            server.Start(0);
            string html = server.BaseUrl + "/media/4.html", png = server.BaseUrl + "/thumbs/1.png";
            string htmlFile = "file://" + Path.Combine(Data, "media", "4.html"), pngFile = "file://" + Path.Combine(Data, "thumbs", "1.png");
            string text = null, oldText = null, notFound = null;
            byte[] bytes = null, oldBytes = null;
            Texture2D texture = null, oldTexture = null;
            List<string> errors = new List<string>();
            List<string> anyErrors = new List<string>();
            // The global error hooks are static, so they are cleared in the finally block to keep
            // them from firing in later tests.
            RequestGet.OnAnyRequestError = r => anyErrors.Add("new " + r.Url);
            RequestGetOld.OnAnyRequestError = r => anyErrors.Add("old " + r.Url);
            try
            {
                new RequestGet(html, (string s) => text = s);
                new RequestGet(png, (byte[] b) => bytes = b);
                new RequestGet(png, (Texture2D t) => texture = t);
                // The 404 here is not expected at the error callback: the success callback should
                // get the body "Not found", and no "404" entry appears in the checked error list.
                new RequestGet(server.BaseUrl + "/media/none.png", (string s) => notFound = s, e => errors.Add("404 " + e));
                new RequestGetOld(htmlFile, (string s) => oldText = s);
                new RequestGetOld(pngFile, (byte[] b) => oldBytes = b);
                new RequestGetOld(png, (Texture2D t) => oldTexture = t);
                string refused = ClosedPortUrl();
                new RequestGet(refused, (string s) => errors.Add("text " + s), e => errors.Add("new " + e));
                new RequestGetOld(refused, (byte[] b) => errors.Add("bytes"), e => errors.Add("old " + e));
                // The older request sends a 404 to its error callback as "404 Not Found" and also
                // raises its global hook.
                new RequestGetOld(server.BaseUrl + "/media/none.png", (string s) => errors.Add("text " + s), e => errors.Add("old404 " + e));
                // Seven results plus three global errors (two refused connections and the old 404)
                // mark the end; RequestGet's 404 adds none.
                Assert.True(StepUntil(() => new object[] { text, bytes, texture, notFound, oldText, oldBytes, oldTexture }.All(r => r != null) && anyErrors.Count == 3));
                // A short extra run lets any further callback arrive, so the exact list checks
                // below would catch it.
                Host.Run(0.1f);

                Assert.Equal(File.ReadAllText(Path.Combine(Data, "media", "4.html")), text);
                Assert.Equal(text, oldText);
                byte[] pngBytes = File.ReadAllBytes(Path.Combine(Data, "thumbs", "1.png"));
                Assert.Equal(pngBytes, bytes);
                Assert.Equal(pngBytes, oldBytes);
                // Both texture paths decode the same 8x8 PNG.
                Assert.Equal(new[] { 8, 8, 8, 8 }, new[] { texture.width, texture.height, oldTexture.width, oldTexture.height });
                Assert.Equal("Not found", notFound);
                // Replies arrive in any order, so both lists are sorted before comparing.
                Assert.Equal(new[] { "new Cannot connect to destination host", "old Cannot connect to destination host", "old404 404 Not Found" }, errors.OrderBy(e => e));
                Assert.Equal(new[] { "new " + refused, "old " + refused, "old " + server.BaseUrl + "/media/none.png" }.OrderBy(e => e), anyErrors.OrderBy(e => e));
            }
            finally
            {
                RequestGet.OnAnyRequestError = null;
                RequestGetOld.OnAnyRequestError = null;
            }
        }
    }

    [Fact]
    public void FaceDrawerReadsLandmarksAndColourTagsAndVisionValuesConvert()
    {
        GameObject holder = Inactive("Face");
        FaceDrawer drawer = holder.AddComponent<FaceDrawer>();
        // Keys left out of the JSON (y of the first vertex, y and z of the chin) are expected to
        // read as 0. The second face, with no landmarks, is not the one stored.
        Set(drawer, "_jsonData", new TextAsset("{\"faceAnnotations\":[{\"boundingPoly\":{\"vertices\":[{\"x\":4},{\"x\":9,\"y\":7}]},"
            + "\"landmarks\":[{\"type\":\"NOSE_TIP\",\"position\":{\"x\":1.5,\"y\":-2,\"z\":0.25}},{\"type\":\"CHIN_GNATHION\",\"position\":{\"x\":3}}],"
            + "\"rollAngle\":-4.5,\"detectionConfidence\":0.984375,\"joyLikelihood\":\"VERY_LIKELY\"},{\"landmarks\":[]}]}"));
        // Tag strings are split on newlines with blank entries skipped. LEFT_EYE is listed under
        // both colours and keeps the first, red, so three keys remain.
        Set(drawer, "_colorTags", new List<TagColorAssociation>
        {
            new TagColorAssociation(Color.red, "NOSE_TIP\n\nLEFT_EYE"),
            new TagColorAssociation(Color.green, "LEFT_EYE\nCHIN_GNATHION\n"),
        });
        holder.SetActive(true);
        VisionAPIData.FaceAnnotation face = Get<VisionAPIData.FaceAnnotation>(drawer, "_faceData");
        Assert.Equal(new[] { "NOSE_TIP", "CHIN_GNATHION" }, face.landmarks.Select(l => l.type));
        Assert.Equal(new Vector3(1.5f, -2f, 0.25f), face.landmarks[0].position);
        Assert.Equal(new Vector3(3f, 0f, 0f), face.landmarks[1].position);
        Assert.Equal(new Vector2(4f, 0f), face.boundingPoly.vertices[0]);
        Assert.Equal((-4.5, 0.984375), (face.rollAngle, face.detectionConfidence));
        Assert.Equal("VERY_LIKELY", face.joyLikelihood);
        Dictionary<string, Color> colours = Get<Dictionary<string, Color>>(drawer, "_colorsByTag");
        Assert.Equal(3, colours.Count);
        Assert.Equal(new[] { Color.red, Color.red, Color.green }, new[] { colours["NOSE_TIP"], colours["LEFT_EYE"], colours["CHIN_GNATHION"] });

        // Colour channels are on a 0 to 255 scale: 12.9 truncates to 12, and alpha is set to 255.
        Color32 colour = VisionResponseConverter.ConvertToUnityColor(new FrostweepGames.Plugins.GoogleCloud.Vision.Color { red = 12.9, green = 200, blue = 255 });
        Assert.Equal(new byte[] { 12, 200, 255, 255 }, new[] { colour.r, colour.g, colour.b, colour.a });
        // Axes pass through unchanged, with no sign flip.
        Assert.Equal(new Vector3(1.5f, 2f, -3f), VisionResponseConverter.ConvertToUnityVector3(new Position { x = 1.5, y = 2, z = -3 }));
        Assert.Equal(new Vector2(7f, 8.25f), VisionResponseConverter.ConvertToUnityVector2(new Vertex { x = 7, y = 8.25 }));

        Texture2D picture = new Texture2D(3, 2);
        // Six distinct pixels: red steps 0, 40 … 200, green 255 down to 250, blue fixed at 7, so a
        // lossless round trip can be checked.
        Color32[] pixels = Enumerable.Range(0, 6).Select(i => new Color32((byte)(i * 40), (byte)(255 - i), 7, 255)).ToArray();
        picture.SetPixels32(pixels);
        picture.Apply();
        // Convert returns the image as base64-encoded PNG, recognised by its 0x89 'P' 'N' 'G'
        // signature.
        byte[] encoded = Convert.FromBase64String(ImageConvert.Convert(picture));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, encoded.Take(4));
        string file = Path.Combine(Root, "face.png");
        Directory.CreateDirectory(Root);
        File.WriteAllBytes(file, encoded);
        Texture2D back = ImageConvert.GetTextureFromPath(file);
        Assert.Equal(new[] { 3, 2 }, new[] { back.width, back.height });
        Assert.Equal(pixels, back.GetPixels32());
    }

    [Fact]
    public void SmallComponentsSetTheirValues()
    {
        Make<NeverSleep>("NeverSleep");
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        GameObject framerate = Inactive("Framerate");
        // TargetFramerate is looked up by name in the assembly that holds NeverSleep.
        Component rate = framerate.AddComponent(typeof(NeverSleep).Assembly.GetType("TargetFramerate"));
        Set(rate, "_frameRate", 30);
        framerate.SetActive(true);
        Assert.Equal(30, Application.targetFrameRate);

        GameObject version = Inactive("Version");
        TextMeshProUGUI label = version.AddComponent<TextMeshProUGUI>();
        Set(version.AddComponent<AppVersionText>(), "_text", label);
        version.SetActive(true);
        Assert.Equal("v. " + Application.version, label.text);

        GameObject mesh = Inactive("Mesh");
        Renderer renderer = mesh.AddComponent<Renderer>();
        renderer.materials = new[] { new Material(Shader.Find("A")), new Material(Shader.Find("B")) };
        // Three queues are given for two materials; only the first two are expected to be applied.
        Set(mesh.AddComponent<SetRenderQueue>(), "m_queues", new[] { 2450, 3100, 4000 });
        mesh.SetActive(true);
        Assert.Equal(new[] { 2450, 3100 }, renderer.materials.Select(m => m.renderQueue));
        GameObject masked = Inactive("Masked");
        renderer = masked.AddComponent<Renderer>();
        Material shared = new Material(Shader.Find("A"));
        renderer.materials = new[] { shared, new Material(Shader.Find("B")) };
        Renderer other = new GameObject("Other").AddComponent<Renderer>();
        other.materials = new[] { shared };
        masked.AddComponent<MaskedObject>();
        masked.SetActive(true);
        // The masked renderer's first material should end at 3000 and the second at 2000, and the
        // other renderer sharing the first material should see 2000.
        Assert.Equal(new[] { 3000, 2000 }, renderer.materials.Select(m => m.renderQueue));
        Assert.Equal(2000, other.materials[0].renderQueue);

        VelocityLimitZone zone = new GameObject("Zone").AddComponent<VelocityLimitZone>();
        GameObject body = new GameObject("Body");
        Rigidbody rigidbody = body.AddComponent<Rigidbody>();
        rigidbody.velocity = new Vector3(5f, -2000f, -3f);
        MethodInfo enter = typeof(VelocityLimitZone).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic);
        enter.Invoke(zone, new object[] { body.AddComponent<Collider>() });
        // From (5, -2000, -3), x is zeroed, y is clamped to -1000 and z is left as it was.
        Assert.Equal(new Vector3(0f, -1000f, -3f), rigidbody.velocity);
        // A collider on a child of the body limits the body; one with no body passes through.
        GameObject part = new GameObject("Part");
        part.transform.SetParent(body.transform);
        rigidbody.velocity = new Vector3(5f, 0f, 0f);
        enter.Invoke(zone, new object[] { part.AddComponent<Collider>() });
        Assert.Equal(Vector3.zero, rigidbody.velocity);
        // A collider with no Rigidbody on it or on its parents is expected to pass without error.
        enter.Invoke(zone, new object[] { new GameObject("Wall").AddComponent<Collider>() });

        RectTransform panel = new GameObject("Panel", typeof(RectTransform)).GetComponent<RectTransform>();
        panel.sizeDelta = new Vector2(100f, 50f);
        // With the default centre pivot, the panel spans x 150 to 250 and y 275 to 325: (250, 275)
        // sits on its corner and counts as a hit, while (251, 300) is one pixel outside.
        panel.position = new Vector3(200f, 300f, 0f);
        TestPanelHit hit = Make<TestPanelHit>("Hit");
        hit._rectTransform = panel;
        Host.SetMouse(new Vector2(250f, 275f), true);
        Host.Step();
        Assert.Contains("HIT!!", Host.LogLines);
        Host.SetMouse(new Vector2(251f, 300f), false);
        Assert.False(hit.CheckMouseHitRectTransform(panel));

        OrientationCheck orientation = Make<OrientationCheck>("Orientation");
        // Landscape-left maps to Landscape, upside-down portrait to itself, and face-up, which has
        // no screen orientation, to the default set here.
        orientation.DefaultOrientation = ScreenOrientation.LandscapeRight;
        Host.SetDeviceOrientation(DeviceOrientation.LandscapeLeft);
        Assert.Equal(ScreenOrientation.Landscape, orientation.PhoneOrientation);
        Host.SetDeviceOrientation(DeviceOrientation.PortraitUpsideDown);
        Assert.Equal(ScreenOrientation.PortraitUpsideDown, orientation.PhoneOrientation);
        Host.SetDeviceOrientation(DeviceOrientation.FaceUp);
        Assert.Equal(ScreenOrientation.LandscapeRight, orientation.PhoneOrientation);
    }
}
