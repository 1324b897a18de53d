// Stand-in for Unity: UnityEngine.Application — data folders from the host settings, platform, OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        /// <summary>The scripts take their Android paths (brightness, permissions).</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>True, as the platform is Android.</summary>
        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get { return Folder(Host.PersistentDataPath, "app-data"); }
        }

        public static string temporaryCachePath
        {
            get { return Folder(Host.TemporaryCachePath, "app-cache"); }
        }

        public static string streamingAssetsPath
        {
            get { return Folder(Host.StreamingAssetsPath, "app-streaming"); }
        }

        /// <summary>The folder named by the host setting (else one in the temp folder), created if missing.</summary>
        private static string Folder(string setting, string fallback)
        {
            string path = setting ?? Path.Combine(Path.GetTempPath(), fallback);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>No browser here: the URL is recorded in Host.OpenedUrls and printed.</summary>
        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }
}
