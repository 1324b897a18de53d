// Stand-in for Unity: UnityEngine.Screen and its enums. The size comes from the host settings
// (Host.ScreenWidth/ScreenHeight) as given; the other values are kept as the scripts set them.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        /// <summary>The older name of LandscapeLeft.</summary>
        Landscape = LandscapeLeft,
        LandscapeRight = 4,
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        static Screen()
        {
            Host.Cleared += Clear;
            Clear();
        }

        public static int width => Host.ScreenWidth;
        public static int height => Host.ScreenHeight;

        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToPortrait { get; set; }

        private static void Clear()
        {
            orientation = ScreenOrientation.Portrait;
            sleepTimeout = 0;
            autorotateToLandscapeLeft = true;
            autorotateToPortrait = true;
        }
    }
}
