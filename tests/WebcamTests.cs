/*
 * Tests the webcam texture manager, the permission check and the preview component against a
 * simulated host whose camera rotation, camera list, frame image and clock each test sets. Each
 * test advances simulated time with Step or Run before checking textures, and reads internal
 * camera textures by member name to compare their pixels with the output.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WebcamTests : HostTest
{
    private static Color32 Pixel(Texture2D texture, int x, int y)
    {
        // GetPixels32 returns rows from the bottom, so (479, 639) in a 480-wide texture is index
        // 639 * 480 + 479.
        return texture.GetPixels32()[y * texture.width + x];
    }

    [Fact]
    public void ManagerCopiesEachNewFrameUprightAndMirroredForFrontCameraRotated90()
    {
        // With a 90-degree angle, 640x480 source frames come out as 480x640 images.
        Host.WebcamRotationAngle = 90;
        int sizeChanges = 0;
        WebcamTextureManager manager = new WebcamTextureManager(() => sizeChanges++, true);
        Color32 blue = default;
        for (int frame = 0; frame < 2; frame++)
        {
            Host.Step();
            Color32[] source = Get<WebCamTexture>(manager, "WebCamTexture").GetPixels32();
            Texture2D image = manager.WebCamImage;
            Assert.Equal((480, 640), (image.width, image.height));
            // Turned a quarter clockwise, then flipped left to right: source (x, y) lands on (479 - y, 639 - x).
            Assert.Equal(source[0], Pixel(image, 479, 639));
            Assert.Equal(source[639], Pixel(image, 479, 0));
            // Source index 20 * 640 + 10 is (10, 20), which maps to (479 - 20, 639 - 10) = (459,
            // 629).
            Assert.Equal(source[20 * 640 + 10], Pixel(image, 459, 629));
            // Each step must give a new frame, so the first pixel differs from the one seen on the
            // previous frame.
            Assert.NotEqual(blue, source[0]);
            blue = source[0];
        }
        // The second frame has the same size as the first, so the size callback fires only once.
        Assert.Equal(1, sizeChanges);

        manager.ChangeToBackFacingDevice();
        Host.Step();
        Assert.False(manager.CurrentDeviceIsFrontFacing());
        Color32[] back = Get<WebCamTexture>(manager, "WebCamTexture").GetPixels32();
        // The back camera is turned but not mirrored: (10, 20) lands on (20, 639 - 10) = (20,
        // 629).
        Assert.Equal(back[20 * 640 + 10], Pixel(manager.WebCamImage, 20, 629));
    }

    [Fact]
    public void CheckCameraPermissionsAnswersAfterASecondAndReleasesACameraThatDoesNotRun()
    {
        bool? answer = null;
        WebcamTextureForUI.CheckCameraPermissions(granted => answer = granted);
        // The answer arrives between 0.9 and 1.2 seconds after the call.
        Host.Run(0.9f);
        Assert.Null(answer);
        Host.Run(0.3f);
        Assert.True(answer);

        // No camera to start: the answer is still given, and Stop releases the texture.
        Host.Cameras = "";
        answer = null;
        WebcamTextureForUI.CheckCameraPermissions(granted => answer = granted);
        Host.Run(1.2f);
        Assert.False(answer);
        WebcamTextureForUI idle = new WebcamTextureForUI(null, true);
        idle.Stop();
        Assert.Null(Get<WebCamTexture>(idle, "WebCamTexture"));
    }

    [Fact]
    public void PreviewSwitchesCameraAndTakePictureFreezesOnScreenProportionedStill()
    {
        // Components added to an inactive object don't start until the parent is activated, so
        // their fields can be set first.
        GameObject parent = Inactive("Parent");
        GameObject gameObject = Inactive("Preview", parent.transform);
        gameObject.AddComponent<OrientationCheck>();
        WebcamPreview preview = gameObject.AddComponent<WebcamPreview>();
        RawImage image = gameObject.AddComponent<RawImage>();
        AspectRatioFitter fitter = gameObject.AddComponent<AspectRatioFitter>();
        Set(preview, "_image", image);
        Set(preview, "_imageParent", parent.transform);
        Set(preview, "_imageFitter", fitter);
        Set(preview, "_blitMaterial", new Material(Shader.Find("Blit")));
        parent.SetActive(true);
        Host.Run(0.2f);
        WebCamTexture front = Get<WebCamTexture>(preview, "_frontCameraTexture");
        Assert.Equal("front", front.deviceName);
        Assert.Same(front, image.texture);
        Assert.True(preview.IsFlippedHorizontally);

        preview.SwitchCamera();
        Host.Run(0.2f);
        WebCamTexture back = Get<WebCamTexture>(preview, "_backCameraTexture");
        Assert.Equal("back", back.deviceName);
        Assert.True(back.isPlaying);
        Assert.False(front.isPlaying);
        Assert.Same(back, image.texture);
        Assert.False(preview.IsFlippedHorizontally);

        preview.TakePicture();
        Assert.False(back.isPlaying);
        Host.Run(0.2f);
        Texture2D still = Assert.IsType<Texture2D>(image.texture);
        // The still keeps the 1080x1920 screen proportion at the source's 480 height: 480 * 1080 /
        // 1920 = 270 wide.
        Assert.Equal((270, 480), (still.width, still.height));
        Assert.Equal(1080f / 1920f, fitter.aspectRatio, 3);
        // The 270-wide crop is centred in 640, starting at (640 - 270) / 2 = 185, so still pixel
        // (0, 10) is source (185, 10).
        Assert.Equal(back.GetPixels32()[10 * 640 + 185], Pixel(still, 0, 10));
        Assert.Same(still, image.texture);

        // The other camera gives 320x240 frames: the next still takes their proportioned size.
        Host.WebcamImage = Path.Combine(Root, "small.png");
        // The folder must exist before the PNG is written.
        Directory.CreateDirectory(Root);
        File.WriteAllBytes(Host.WebcamImage, new Texture2D(320, 240).EncodeToPNG());
        preview.SwitchCamera();
        Host.Run(0.2f);
        preview.TakePicture();
        Host.Run(0.2f);
        // At a height of 240, the same proportion gives 240 * 1080 / 1920 = 135 wide.
        Assert.Equal((135, 240), (image.texture.width, image.texture.height));
    }
}
