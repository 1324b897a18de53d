/*
 * Checks the background JPG frame writer and the encode-timing screen. The first test creates
 * several FrameEncoderWorker instances, feeds each numbered frames from Frame, and then stops or
 * cancels it. Its done and failed callbacks are counted with Interlocked and awaited with Wait,
 * since they need not arrive on the test thread. The second test lets the screen copy 350 frames,
 * runs an ffmpeg encode, and checks the log, the canvas lock and the movie handed to the player,
 * once with the copies present and once after they are deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using JPGEncoder;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EncodingTests : HostTest
{
    [Fact]
    public void WorkersWriteNumberedJpegsDropThinnedFramesAndFailOnce()
    {
        int done = 0;
        int failed = 0;
        string folder = Directory.CreateDirectory(Path.Combine(Root, "frames")).FullName;
        // After Stop, the five frames are written as video_0000.jpg through video_0004.jpg. Done
        // fires once, not once per frame; the 50 ms sleep gives any extra call time to show.
        FrameEncoderWorker worker = new FrameEncoderWorker("frames", folder, 80, () => Interlocked.Increment(ref done), () => Interlocked.Increment(ref failed), 2);
        for (int id = 0; id < 5; id++)
        {
            worker.Enqueue(Frame(id, 8, 6));
        }
        worker.Stop();
        Assert.True(Wait(() => done > 0));
        Thread.Sleep(50);
        Assert.Equal(1, done);
        for (int id = 0; id < 5; id++)
        {
            Texture2D image = new Texture2D(2, 2);
            Assert.True(image.LoadImage(File.ReadAllBytes(Path.Combine(folder, "video_000" + id + ".jpg"))));
            Assert.Equal((8, 6), (image.width, image.height));
        }

        done = 0;
        string thinned = Directory.CreateDirectory(Path.Combine(Root, "thinned")).FullName;
        worker = new FrameEncoderWorker("thinned", thinned, 80, () => Interlocked.Increment(ref done), null, 2);
        // With SetDropFrames(4, 1), seven frames leave five files: ids 1 and 3 are dropped, and 0,
        // 2, 4, 5 and 6 keep their own numbers.
        worker.SetDropFrames(4, 1);
        for (int id = 0; id < 7; id++)
        {
            worker.Enqueue(Frame(id, 4, 4));
        }
        worker.Stop();
        Assert.True(Wait(() => done > 0));
        Assert.Equal(new[] { "video_0000.jpg", "video_0002.jpg", "video_0004.jpg", "video_0005.jpg", "video_0006.jpg" },
            Directory.GetFiles(thinned).Select(Path.GetFileName).OrderBy(n => n));

        done = 0;
        // A target folder that does not exist fails the whole run once, not once per frame, and
        // never calls done.
        worker = new FrameEncoderWorker("missing", Path.Combine(Root, "missing", "folder"), 80, () => Interlocked.Increment(ref done), () => Interlocked.Increment(ref failed), 2);
        for (int id = 0; id < 4; id++)
        {
            worker.Enqueue(Frame(id, 4, 4));
        }
        worker.Stop();
        Assert.True(Wait(() => failed > 0));
        Thread.Sleep(100);
        Assert.Equal((1, 0), (failed, done));

        // Cancelling after one frame calls neither callback, so the counters stay at the previous
        // worker's single failure.
        worker = new FrameEncoderWorker("cancelled", folder, 80, () => Interlocked.Increment(ref done), () => Interlocked.Increment(ref failed), 2);
        worker.Enqueue(Frame(9, 4, 4));
        worker.Cancel();
        Thread.Sleep(100);
        Assert.Equal((1, 0), (failed, done));
    }

    [Fact]
    public void TimingScreenCopiesFramesEncodesMp4WithFfmpegAndPlaysIt()
    {
        Texture2D frame = new Texture2D(16, 16);
        byte[] jpg = frame.EncodeToJPG();
        Directory.CreateDirectory(Host.StreamingAssetsPath);
        for (int i = 0; i < 350; i++)
        {
            File.WriteAllBytes(Path.Combine(Host.StreamingAssetsPath, "video_" + i + ".jpg"), jpg);
        }
        GameObject root = Inactive("EncodeTiming");
        EncodeTimingTest screen = root.AddComponent<EncodeTimingTest>();
        screen._slider = Make<Slider>("Frames", root.transform);
        screen._fpsSlider = Make<Slider>("Fps", root.transform);
        screen._frames = Make<TextMeshProUGUI>("FramesText", root.transform);
        screen._fpsText = Make<TextMeshProUGUI>("FpsText", root.transform);
        screen._log = Make<TextMeshProUGUI>("Log", root.transform);
        screen._canvas = root.AddComponent<CanvasGroup>();
        root.SetActive(true);
        Host.Step();

        // Activation copies all 350 files into cacheTest under the temporary cache and unlocks the
        // canvas, with the labels showing 100 frames and 30 FPS.
        string copies = Path.Combine(Host.TemporaryCachePath, "cacheTest");
        Assert.Equal(350, Directory.GetFiles(copies, "video_*.jpg").Length);
        Assert.True(screen._canvas.interactable);
        Assert.Equal(("100", "30"), (screen._frames.text, screen._fpsText.text));

        screen._slider.value = 6;
        screen._fpsSlider.value = 24;
        Assert.Equal(("006", "24"), (screen._frames.text, screen._fpsText.text));
        // The canvas stays locked until the run ends. The logged command must carry the chosen 24
        // FPS and 6 frames, and must read the copies through the video_%0d.jpg pattern; the frame
        // label is zero-padded to three digits.
        screen.StartEncoding();
        Assert.False(screen._canvas.interactable);
        Assert.True(StepUntil(() => Host.Movies.Count == 1));
        string log = screen._log.text;
        Assert.Contains("COMMAND", log);
        Assert.Contains("-y -framerate 24 -f image2 -i " + Path.Combine(copies, "video_%0d.jpg") + " -frames:v 6", log);
        Assert.Contains("Success!", log);
        Assert.Matches("6 frames at 24 FPS took \\d+ ms", log);
        Assert.True(screen._canvas.interactable);
        string movie = Host.Movies[0];
        Assert.StartsWith("file://" + Host.TemporaryCachePath, movie);
        Assert.True(new FileInfo(movie.Substring("file://".Length)).Length > 0);

        // With the copies gone, the run logs Failure!, yet a second movie is still expected to
        // reach the player and the canvas to unlock again.
        Directory.Delete(copies, true);
        screen.StartEncoding();
        Assert.True(StepUntil(() => Host.Movies.Count == 2));
        Assert.Contains("Failure!", screen._log.text);
        Assert.True(screen._canvas.interactable);
    }

    private static BitmapData Frame(int id, int width, int height)
    {
        // Every pixel gets one colour whose red channel is id × 40 wrapped into a byte; for
        // example, id 9 gives 360 − 256 = 104.
        return new BitmapData(id, Enumerable.Repeat(new Color32((byte)(id * 40), 90, 200, 255), width * height).ToArray(), width, height);
    }

    private static bool Wait(Func<bool> condition)
    {
        // Returns false if the condition is still unmet after 10 seconds, so the calling
        // Assert.True fails rather than hangs.
        return SpinWait.SpinUntil(condition, 10000);
    }
}
