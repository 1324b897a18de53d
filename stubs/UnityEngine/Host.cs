// Stand-in for Unity: the host side of the player, not a Unity API.
// The player program and the tests drive frames and set the device settings through this one class.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Drives frames of the engine stand-in and holds its settings. Each setting is read from an
    /// environment variable (prefix APP_) by <see cref="LoadSettings"/>; tests set the fields directly.
    /// </summary>
    public static class Host
    {
        /// <summary>APP_PERSISTENT_DATA_PATH: folder behind Application.persistentDataPath.</summary>
        public static string PersistentDataPath;
        /// <summary>APP_TEMPORARY_CACHE_PATH: folder behind Application.temporaryCachePath.</summary>
        public static string TemporaryCachePath;
        /// <summary>APP_STREAMING_ASSETS_PATH: folder behind Application.streamingAssetsPath.</summary>
        public static string StreamingAssetsPath;
        /// <summary>APP_SCREEN_SIZE, e.g. 1080x1920.</summary>
        public static int ScreenWidth = 1080;
        public static int ScreenHeight = 1920;
        /// <summary>APP_WEBCAM_IMAGE: image file the webcam shows; none gives a generated test pattern.</summary>
        public static string WebcamImage;
        /// <summary>APP_CAMERAS: the webcam devices, e.g. "back,front"; empty for none.</summary>
        public static string Cameras = "back,front";
        /// <summary>APP_PERMISSION_ANSWER: what the simulated user answers to a permission request (grant or deny).</summary>
        public static bool GrantPermissions = true;
        /// <summary>Android permissions already granted (tests add to it).</summary>
        public static HashSet<string> GrantedPermissions = new HashSet<string>();
        /// <summary>APP_SCREEN_BRIGHTNESS: the system screen_brightness setting, 0 to 255.</summary>
        public static int SystemBrightness = 128;
        /// <summary>The window attributes' screenBrightness last set through the Android bridge (-1: not set).</summary>
        public static float WindowBrightness = -1f;
        /// <summary>APP_HOST_MAP: host names mapped to a local base URL, e.g. "content.example,media.example=http://127.0.0.1:5080".</summary>
        public static string HostMap;
        /// <summary>APP_GALLERY_PATH: the device gallery folder that NativeGallery saves into.</summary>
        public static string GalleryPath;

        /// <summary>Debug lines logged since the last Reset (errors start "Error: ", exceptions "Exception: ").</summary>
        public static readonly List<string> LogLines = new List<string>();
        /// <summary>URLs passed to Application.OpenURL since the last Reset.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Paths or URLs given to Handheld.PlayFullScreenMovie, in order.</summary>
        public static readonly List<string> Movies = new List<string>();
        /// <summary>How the simulated camera sensor is mounted: WebCamTexture.videoRotationAngle (0, 90, 180 or 270).</summary>
        public static int WebcamRotationAngle;

        /// <summary>Device work at the start of a frame, before the scripts' updates (webcam, video clock).</summary>
        public static event Action BeforeUpdate;
        /// <summary>Plug-ins' per-frame work after the scripts' updates (tweens).</summary>
        public static event Action AfterUpdate;
        /// <summary>Raised by <see cref="Reset"/> so that each part clears its own state.</summary>
        public static event Action Cleared;

        private static readonly ConcurrentQueue<Action> _mainThreadQueue = new ConcurrentQueue<Action>();

        /// <summary>Queues an action from any thread to run on the main thread at the start of the next frame.</summary>
        public static void RunOnMainThread(Action action)
        {
            _mainThreadQueue.Enqueue(action);
        }

        /// <summary>Reads the APP_ environment variables; unset ones keep their defaults.</summary>
        public static void LoadSettings()
        {
            PersistentDataPath = Env("APP_PERSISTENT_DATA_PATH", PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "app-data"));
            TemporaryCachePath = Env("APP_TEMPORARY_CACHE_PATH", TemporaryCachePath ?? Path.Combine(Path.GetTempPath(), "app-cache"));
            StreamingAssetsPath = Env("APP_STREAMING_ASSETS_PATH", StreamingAssetsPath ?? Path.Combine(Path.GetTempPath(), "app-streaming"));
            GalleryPath = Env("APP_GALLERY_PATH", GalleryPath ?? Path.Combine(Path.GetTempPath(), "app-gallery"));
            string size = Env("APP_SCREEN_SIZE", ScreenWidth + "x" + ScreenHeight);
            string[] parts = size.Split('x');
            ScreenWidth = int.Parse(parts[0]);
            ScreenHeight = int.Parse(parts[1]);
            WebcamImage = Env("APP_WEBCAM_IMAGE", WebcamImage);
            Cameras = Env("APP_CAMERAS", Cameras);
            GrantPermissions = Env("APP_PERMISSION_ANSWER", GrantPermissions ? "grant" : "deny") != "deny";
            SystemBrightness = int.Parse(Env("APP_SCREEN_BRIGHTNESS", SystemBrightness.ToString()));
            HostMap = Env("APP_HOST_MAP", HostMap);
        }

        private static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float seconds = 1f / 30f)
        {
            Time.Advance(seconds);
            while (_mainThreadQueue.TryDequeue(out Action action))
            {
                action();
            }
            BeforeUpdate?.Invoke();
            Engine.Update();
            AfterUpdate?.Invoke();
            Engine.EndOfFrame();
        }

        /// <summary>
        /// Turns a new root object into a prefab: outside every scene, no lifecycle runs on it; Instantiate gives
        /// a live copy in the active scene. Call it before adding components; objects parented under it join it.
        /// </summary>
        public static GameObject MakePrefab(GameObject gameObject)
        {
            gameObject.MoveToScene(null);
            return gameObject;
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause runs.</summary>
        public static void Pause(bool paused)
        {
            Engine.Pause(paused);
        }

        /// <summary>Moves the mouse; pressing button 0 (held going from false to true) reads as down in the next frame.</summary>
        public static void SetMouse(Vector2 position, bool held)
        {
            if (held && !Input.MouseHeld)
            {
                Input.MouseDownPending = true;
            }
            Input.MousePosition = position;
            Input.MouseHeld = held;
        }

        /// <summary>Presses a key: Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.KeysDownPending.Add(key);
        }

        /// <summary>The fingers on the screen from now on (none clears them).</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.Touches = (Touch[])touches.Clone();
        }

        public static void SetDeviceOrientation(DeviceOrientation orientation)
        {
            Input.Orientation = orientation;
        }

        /// <summary>Runs frames of the given length for some seconds.</summary>
        public static void Run(float seconds, float frameSeconds = 1f / 30f)
        {
            for (float passed = 0f; passed < seconds - 1e-4f; passed += frameSeconds)
            {
                Step(frameSeconds);
            }
        }

        /// <summary>Clears objects, scenes, coroutines, tweens, input and settings; then a first scene is active.</summary>
        public static void Reset()
        {
            while (_mainThreadQueue.TryDequeue(out _))
            {
            }
            Engine.Reset();
            ScreenWidth = 1080;
            ScreenHeight = 1920;
            WebcamImage = null;
            Cameras = "back,front";
            GrantPermissions = true;
            GrantedPermissions.Clear();
            SystemBrightness = 128;
            WindowBrightness = -1f;
            HostMap = null;
            lock (LogLines)
            {
                LogLines.Clear();
            }
            OpenedUrls.Clear();
            Movies.Clear();
            WebcamRotationAngle = 0;
            Cleared?.Invoke();
        }
    }
}
