// Host side of the stand-in, not a Unity API: how the simulated camera sensor is mounted. Every
// WebCamTexture reports these; Host.Reset sets them back to 0 and false.
namespace UnityEngine
{
    public static class HostWebcam
    {
        /// <summary>WebCamTexture.videoRotationAngle (0, 90, 180 or 270).</summary>
        public static int RotationAngle;
        /// <summary>WebCamTexture.videoVerticallyMirrored.</summary>
        public static bool VerticallyMirrored;

        static HostWebcam()
        {
            Host.Cleared += () =>
            {
                RotationAngle = 0;
                VerticallyMirrored = false;
            };
        }
    }
}
