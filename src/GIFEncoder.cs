using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

/// <summary>
/// Records the front camera into an animated GIF in the persistent data path: one frame every
/// FrameSpacingSeconds, each Downscale times smaller, until MaxFrames or EarlyStopCapture. The
/// palette is chosen by ImageSharp's GIF encoder, so Quality is not used.
/// </summary>
public class GIFEncoder : MonoBehaviour, IEncoder
{
    private bool _isCapturing;
    private bool _stopRequested;

    public void StartCapture(GIFConfig config)
    {
        // One recording at a time; a start while recording is ignored.
        if (_isCapturing)
        {
            return;
        }

        _isCapturing = true;
        _stopRequested = false;
        StartCoroutine(CaptureRoutine(config));
    }

    public void EarlyStopCapture()
    {
        _stopRequested = true;
    }

    private IEnumerator CaptureRoutine(GIFConfig config)
    {
        // Fresh textures each recording, because GetInstantFrame never resizes reused ones.
        RenderTexture renderTexture = null;
        Texture2D frameTexture = null;
        List<Rgba32[]> frames = new List<Rgba32[]>();
        WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

        while (true)
        {
            yield return endOfFrame;

            if (_stopRequested)
            {
                break;
            }

            FrontCamera.Instance.GetInstantFrame(ref renderTexture, ref frameTexture, config.Downscale);
            frames.Add(ToTopDownPixels(frameTexture));

            if (frames.Count >= config.MaxFrames)
            {
                break;
            }

            yield return new WaitForSeconds(config.FrameSpacingSeconds);
        }

        // A stop before the first frame leaves nothing to write.
        if (frames.Count > 0)
        {
            string path = Path.Combine(Application.persistentDataPath, "GIF_" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".gif");
            WriteGif(path, frames, frameTexture.width, frameTexture.height, config);
            Debug.Log("GIF saved: " + path);

            renderTexture.Release();
            Destroy(renderTexture);
            Destroy(frameTexture);
        }

        _isCapturing = false;
    }

    /// <summary>
    /// Texture rows start at the bottom and image rows at the top, so rows are flipped here.
    /// </summary>
    private static Rgba32[] ToTopDownPixels(Texture2D texture)
    {
        Color32[] pixels = texture.GetPixels32();
        int width = texture.width;
        int height = texture.height;
        Rgba32[] result = new Rgba32[pixels.Length];

        for (int y = 0; y < height; y++)
        {
            int source = (height - 1 - y) * width;
            int target = y * width;
            for (int x = 0; x < width; x++)
            {
                Color32 c = pixels[source + x];
                result[target + x] = new Rgba32(c.r, c.g, c.b, c.a);
            }
        }

        return result;
    }

    /// <summary>
    /// GIF delays count hundredths of a second, so 30 ms is stored as 3. Repeat 0 loops forever.
    /// </summary>
    private static void WriteGif(string path, List<Rgba32[]> frames, int width, int height, GIFConfig config)
    {
        int frameDelay = config.FrameDelayMilliseconds / 10;

        using (Image<Rgba32> gif = Image.LoadPixelData<Rgba32>(frames[0], width, height))
        {
            gif.Metadata.GetGifMetadata().RepeatCount = (ushort)config.Repeat;
            gif.Frames.RootFrame.Metadata.GetGifMetadata().FrameDelay = frameDelay;

            for (int i = 1; i < frames.Count; i++)
            {
                ImageFrame<Rgba32> frame = gif.Frames.AddFrame(frames[i]);
                frame.Metadata.GetGifMetadata().FrameDelay = frameDelay;
            }

            gif.SaveAsGif(path);
        }
    }
}
