/*
 * Measures how long FFmpeg takes to encode a sequence of JPEG frames into an MP4, using a frame
 * count and frame rate chosen on two sliders. Awake registers this object as the FFmpegParser
 * handler and sets the slider ranges. It then copies test frames from streaming assets into a
 * cache folder, and the canvas stays non-interactive until the copy finishes or the folder is
 * found to exist. StartEncoding starts the stopwatch and sends an ffmpeg command line, and the
 * handler callbacks append to the log. OnFinish stops the timer, reports the elapsed milliseconds,
 * re-enables the canvas and plays the result full screen.
 */
using UnityEngine;
using UnityEngine.UI;
using FFmpeg;
using System.Collections;
using System.IO;
using System.Text;
using TMPro;
using System;

public class EncodeTimingTest : MonoBehaviour, IFFmpegHandler {

    public Slider _slider;
    public Slider _fpsSlider;
    public TextMeshProUGUI _frames;
    public TextMeshProUGUI _fpsText;
    public TextMeshProUGUI _log;
    public CanvasGroup _canvas;

    string _videoSavePath;
    string _imagesSavePath;
    string _outputVideo;

    int _maxFrames;
    int _fps;
    public int _minFramesOption = 1;
    public int _maxFramesOption = 300;
    public int _minFPS = 10;
    public int _maxFPS = 30;

    System.Diagnostics.Stopwatch _timer = new System.Diagnostics.Stopwatch();

    void Awake() {
        _canvas.interactable = false;
        // Registering here lets the IFFmpegHandler callbacks below receive the start, result and
        // finish of each run.
        FFmpegParser.Handler = this;

        CreatePaths(out _imagesSavePath, out _videoSavePath);

        _slider.minValue = _minFramesOption;
        _slider.maxValue = _maxFramesOption;
        _slider.value = 100;
        _slider.onValueChanged.AddListener(OnValueChanged);

        _fpsSlider.minValue = _minFPS;
        _fpsSlider.maxValue = _maxFPS;
        _fpsSlider.value = 30;
        _fpsSlider.onValueChanged.AddListener(OnValueChanged);

        // Both slider values are set before their listeners are attached, so this call fills
        // _maxFrames, _fps and the labels, e.g. 100 frames and 30 FPS.
        OnValueChanged(0);

        CopyTestImages(_imagesSavePath);
    }

    private void CopyTestImages(string path) {
        // An existing folder counts as already filled, so no copy is made and the canvas is
        // enabled at once.
        if (Directory.Exists(path)) {
            _canvas.interactable = true;
            return;
        }

        string sourcePath = Application.streamingAssetsPath;
        StartCoroutine(DirectoryCopy(sourcePath, path));
    }

    private void CreatePaths(out string tempImg, out string video) {
        tempImg = Path.Combine(Application.temporaryCachePath, "cacheTest");
        video = Application.temporaryCachePath;
    }

    private IEnumerator DirectoryCopy(string sourceDirName, string destDirName) {
        if (!(Directory.Exists(destDirName))) {
            Directory.CreateDirectory(destDirName);
        }

        // Source frames are read as video_0.jpg through video_349.jpg; a file that cannot be read
        // throws and ends the coroutine with the canvas still disabled.
        for (int i = 0; i < 350; i++) {
            string fileName = "video_" + i + ".jpg";
            string sourceFile = Path.Combine(sourceDirName, fileName);
            string destFile = Path.Combine(destDirName, fileName);

            _log.SetText(">>> Copying test frame #" + i);
            Debug.Log("---- Copying " + sourceFile + " to " + destFile);

            byte[] result;

            // A path containing "://" is fetched with UnityWebRequest, waiting on each request;
            // plain file paths are read synchronously.
            if (sourceFile.Contains("://")) {
                // Android
                using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(sourceFile)) {
                    yield return www.SendWebRequest();
                    result = www.downloadHandler.data;
                }
            } else {
                result = File.ReadAllBytes(sourceFile);
            }

            File.WriteAllBytes(destFile, result);
        }

        _canvas.interactable = true;
        yield break;
    }

    public void StartEncoding() {
        _canvas.interactable = false;
        _log.text += "----- COMMAND:\n\n";

        // Reset before Start so the time covers only this run, from building the command to
        // OnFinish.
        _timer.Reset();
        _timer.Start();

        CreateMP4FromImages();
    }

    private void OnValueChanged(float value) {
        _maxFrames = (int)_slider.value;
        // D3 pads to three digits, e.g. 7 shows as "007" and 300 as "300".
        _frames.SetText(_maxFrames.ToString("D3"));

        _fps = (int)_fpsSlider.value;
        _fpsText.SetText(_fps.ToString());
    }

    private void CreateMP4FromImages() {
        StringBuilder cmd = new StringBuilder();
        string inputPath = Path.Combine(_imagesSavePath, "video_{0}.jpg");
        // The {0} placeholder becomes %0d, giving the image2 pattern video_%0d.jpg, which matches
        // the unpadded names video_0.jpg, video_1.jpg and so on.
        inputPath = string.Format(inputPath, "%0d");
        _outputVideo = Path.Combine(_videoSavePath, GenerateFileName("sequence_", ".mp4"));

        // For 100 frames at 30 FPS this builds: -y -framerate 30 -f image2 -i
        // <cache>/cacheTest/video_%0d.jpg -frames:v 100 -vcodec libx264 -crf 25 -pix_fmt yuv420p
        // <cache>/sequence_<time>.mp4, where -y overwrites an existing output and -frames:v caps
        // how many of the 350 frames are used.
        cmd.Append("-y -framerate ").Append(_fps).Append(" -f image2")
            .Append(" -i ").Append(AddQuotation(inputPath));
        cmd.Append(" -frames:v ").Append(_maxFrames).Append(" -vcodec libx264 -crf 25 -pix_fmt yuv420p ").Append(AddQuotation(_outputVideo));

        _log.text += cmd + "\n";
        FFmpegCommands.DirectInput(cmd.ToString());
    }

    /// <summary>
    /// Returns the path as given, adding no quotation marks, and throws on a null or empty path.
    /// </summary>
    private string AddQuotation(string path) {
        if (string.IsNullOrEmpty(path)) {
            throw new System.Exception("Empty path.");
        }

        return path;
    }

    private string GenerateFileName(string pre, string ext) {
        // The stamp reaches ten-thousandths of a second, so names repeat only if two are generated
        // within the same tick.
        string date = DateTime.Now.ToString("yyyyMMdd_HHmmssffff");
        return pre + date + ext;
    }

    public void OnStart() {
        _log.text += "\n>>> Starting encoding: " + _maxFrames + " frames.";
    }

    /// <summary>
    /// Progress messages are ignored; only start, result and finish are logged.
    /// </summary>
    public void OnProgress(string msg) {
    }

    public void OnFailure(string msg) {
        _log.text += "\n>>> Failure!";
    }

    public void OnSuccess(string msg) {
        _log.text += "\n>>> Success!";
    }

    public void OnFinish() {
        _timer.Stop();
        // The canvas has been non-interactive since StartEncoding, so _maxFrames and _fps still
        // hold the values this run used.
        _log.text += "\n>>> Finished.\n<b># " + _maxFrames + " frames at " + _fps + " FPS took " + _timer.ElapsedMilliseconds + " ms.</b>\n\n";
        _canvas.interactable = true;

        ShowResult(_outputVideo);
    }

    private void ShowResult(string video) {
        string file = "file://" + video;
        Handheld.PlayFullScreenMovie(file, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
    }
}
