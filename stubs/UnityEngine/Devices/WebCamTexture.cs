// Stand-in for Unity: UnityEngine.WebCamTexture and WebCamDevice. The devices come from Host.Cameras
// ("back,front": a device of that name each, "front..." ones front-facing; "" for none). While playing, a new
// frame arrives at the start of every frame: the image file named by Host.WebcamImage, else a generated
// 640x480 test pattern that changes from frame to frame. Until the first frame the size is a 16x16
// placeholder, as on devices. The rotation is what Host.WebcamRotationAngle says.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        internal WebCamDevice(string name, bool isFrontFacing)
        {
            this.name = name;
            this.isFrontFacing = isFrontFacing;
        }

        public string name { get; }
        public bool isFrontFacing { get; }
    }

    public class WebCamTexture : Texture
    {
        private const int PatternWidth = 640;
        private const int PatternHeight = 480;

        /// <summary>Textures that have played: each frame they get a new frame or lose didUpdateThisFrame.</summary>
        private static readonly List<WebCamTexture> _started = new List<WebCamTexture>();
        private static readonly Dictionary<string, (int width, int height, Color32[] pixels)> _images =
            new Dictionary<string, (int, int, Color32[])>();

        private int _framesDelivered;
        /// <summary>True while Pixels is the shared decoded image, which must not be drawn into.</summary>
        private bool _showsImage;

        static WebCamTexture()
        {
            Host.BeforeUpdate += DeliverFrames;
            Host.Cleared += () =>
            {
                _started.Clear();
                _images.Clear();
            };
        }

        public WebCamTexture(int requestedWidth, int requestedHeight) : this(null, requestedWidth, requestedHeight)
        {
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) : this(deviceName, requestedWidth, requestedHeight, 30)
        {
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            Allocate(16, 16);
        }

        public static WebCamDevice[] devices
        {
            get
            {
                List<WebCamDevice> list = new List<WebCamDevice>();
                foreach (string entry in (Host.Cameras ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    list.Add(new WebCamDevice(entry, entry.StartsWith("front", StringComparison.OrdinalIgnoreCase)));
                }
                return list.ToArray();
            }
        }

        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }
        public bool didUpdateThisFrame { get; private set; }
        public int videoRotationAngle => Host.WebcamRotationAngle;
        /// <summary>The simulated sensor's frames are never upside down.</summary>
        public bool videoVerticallyMirrored => false;

        /// <summary>Starts the device named by deviceName (the first device when none is named).</summary>
        public void Play()
        {
            WebCamDevice[] all = devices;
            bool found = Array.Exists(all, d => d.name == deviceName);
            if (string.IsNullOrEmpty(deviceName) && all.Length > 0)
            {
                deviceName = all[0].name;
                found = true;
            }
            if (!found)
            {
                Debug.LogError("Couldn't find a webcam device named '" + deviceName + "'");
                return;
            }
            isPlaying = true;
            if (!_started.Contains(this))
            {
                _started.Add(this);
            }
        }

        /// <summary>Stops new frames; the last frame stays.</summary>
        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            Pause();
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])Pixels.Clone();
        }

        private static void DeliverFrames()
        {
            _started.RemoveAll(t => t == null);
            foreach (WebCamTexture texture in _started)
            {
                texture.didUpdateThisFrame = false;
                if (texture.isPlaying)
                {
                    texture.NextFrame();
                }
            }
        }

        private void NextFrame()
        {
            _framesDelivered++;
            didUpdateThisFrame = true;
            if (!string.IsNullOrEmpty(Host.WebcamImage) && LoadImageFile(Host.WebcamImage, out var image))
            {
                Width = image.width;
                Height = image.height;
                Pixels = image.pixels;
                _showsImage = true;
                return;
            }
            if (_showsImage || Width != PatternWidth || Height != PatternHeight)
            {
                Allocate(PatternWidth, PatternHeight);
                _showsImage = false;
            }
            byte shift = (byte)(_framesDelivered * 8);
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    Pixels[y * Width + x] = new Color32((byte)(x * 255 / Width), (byte)(y * 255 / Height), shift, 255);
                }
            }
        }

        /// <summary>The decoded image file, read once; false (after one error line) when it can't be read.</summary>
        private static bool LoadImageFile(string path, out (int width, int height, Color32[] pixels) image)
        {
            if (!_images.TryGetValue(path, out image))
            {
                int w = 0;
                int h = 0;
                Color32[] pixels = File.Exists(path) ? ImageCodec.Decode(File.ReadAllBytes(path), out w, out h, out _) : null;
                if (pixels == null)
                {
                    Debug.LogError("Webcam image can't be read: " + path);
                }
                image = (w, h, pixels);
                _images[path] = image;
            }
            return image.pixels != null;
        }
    }
}
