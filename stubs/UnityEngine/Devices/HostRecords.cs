// Host side of the stand-in, not a Unity API: what the device was asked to do that leaves no other trace.
// Host.Reset clears it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class HostRecords
    {
        /// <summary>Paths or URLs given to Handheld.PlayFullScreenMovie, in order.</summary>
        public static readonly List<string> Movies = new List<string>();
        /// <summary>Clips given to AudioSource.PlayOneShot, in order.</summary>
        public static readonly List<AudioClip> Sounds = new List<AudioClip>();

        static HostRecords()
        {
            Host.Cleared += () =>
            {
                Movies.Clear();
                Sounds.Clear();
            };
        }
    }
}
