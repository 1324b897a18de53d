/*
 * Checks GIF capture end to end against a fake webcam. Build saves a plain 160x120 PNG as the
 * webcam image and starts a FrontCamera on it. It then wires a GIFOptionsSetter with four labelled
 * sliders, a start button, a stop button and a display. Each test moves sliders, clicks buttons
 * and runs frames, then loads the single .gif in the persistent data path with ImageSharp to check
 * its frame count and size.
 */
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Image = SixLabors.ImageSharp.Image;

public class GifTests : HostTest
{
    [Fact]
    public void SlidersPickOptionsAndStartWritesGifOfMaxFramesDownscaled()
    {
        GIFOptionsSetter setter = Build(out FrontCamera front);
        // Only delay and downscale are moved; the display line asserted next is what these two
        // values and the other sliders' starting values should produce.
        setter._delay.value = 2;
        setter._downscale.value = 1;
        Assert.Equal("Spacing : 0.25\nFPS: 30\nDownscale: 2\nMax Frames: 30", setter._display.text);
        Assert.Equal("Max Frames", setter._maxFrames.GetComponentInChildren<TextMeshProUGUI>().text);

        setter._start.onClick.Invoke();
        // At 0.25 s spacing, 30 frames take about 7.5 s, so 12 s leaves room to finish writing the
        // file.
        Host.Run(12f, 0.3f);

        string path = Assert.Single(Directory.GetFiles(Host.PersistentDataPath, "*.gif"));
        using (Image gif = Image.Load(path))
        {
            Assert.Equal(30, gif.Frames.Count);
            // A downscale of 2 halves each side of the camera frame, so a 160x120 frame would give
            // an 80x60 GIF.
            Assert.Equal(front.FrameWidth / 2, gif.Width);
            Assert.Equal(front.FrameHeight / 2, gif.Height);
        }
        Assert.Contains(Host.LogLines, line => line.Contains(path));
    }

    [Fact]
    public void StopEarlyWritesTheFramesTakenAndASecondStartIsIgnored()
    {
        GIFOptionsSetter setter = Build(out FrontCamera front);

        setter._start.onClick.Invoke();
        Host.Step(0.3f);
        Host.Step(0.3f);
        // A second start while recording must be ignored: the file is written once, and only the
        // three stepped frames are in it.
        setter._start.onClick.Invoke();
        Host.Step(0.3f);
        setter._earlyStop.onClick.Invoke();
        Host.Run(3f, 0.3f);

        string path = Assert.Single(Directory.GetFiles(Host.PersistentDataPath, "*.gif"));
        using (Image gif = Image.Load(path))
        {
            Assert.Equal(3, gif.Frames.Count);
            // With the downscale slider left at its start value, the GIF keeps the camera's frame
            // size.
            Assert.Equal(front.FrameWidth, gif.Width);
            Assert.Equal(front.FrameHeight, gif.Height);
        }
    }

    /// <summary>
    /// The camera is activated and run for 0.1 s before the options object exists, so frames and
    /// their size are ready when recording starts.
    /// </summary>
    private GIFOptionsSetter Build(out FrontCamera front)
    {
        Directory.CreateDirectory(Root);
        string image = Path.Combine(Root, "cam.png");
        using (Image<Rgba32> picture = new Image<Rgba32>(160, 120, new Rgba32(200, 120, 40)))
        {
            picture.SaveAsPng(image);
        }
        Host.WebcamImage = image;
        Host.ScreenWidth = 160;
        Host.ScreenHeight = 120;

        GameObject camera = Inactive("FrontCamera");
        front = camera.AddComponent<FrontCamera>();
        Set(front, "_image", Make<RawImage>("Preview"));
        Set(front, "_imageFitter", Make<AspectRatioFitter>("Fitter"));
        camera.SetActive(true);
        Host.Run(0.1f);

        GameObject root = Inactive("GIFOptions");
        GIFOptionsSetter setter = root.AddComponent<GIFOptionsSetter>();
        setter._encoderObject = new GameObject("Encoder").AddComponent<GIFEncoder>().gameObject;
        // Each slider gets a TextMeshPro label child; the first test reads the max-frames label
        // through it.
        foreach (string name in new[] { "_spacing", "_delay", "_downscale", "_maxFrames" })
        {
            Slider slider = Make<Slider>(name, root.transform);
            Make<TextMeshProUGUI>("Label", slider.transform);
            Set(setter, name, slider);
        }
        setter._start = Make<Button>("Start", root.transform);
        setter._earlyStop = Make<Button>("Stop", root.transform);
        setter._display = Make<TextMeshProUGUI>("Display", root.transform);
        root.SetActive(true);
        return setter;
    }
}
