// Stand-in for Unity: UnityEngine.Time, advanced by the host's frames.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds since the start.</summary>
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>Starts a frame of the given length (the time scale is always 1 here).</summary>
        internal static void Advance(float seconds)
        {
            frameCount++;
            deltaTime = seconds;
            time += seconds;
        }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }
}
