// Stand-in for Unity (not a Unity API): hooks the UI, network and video parts of the stand-in into the
// host's frame (Host.BeforeUpdate) and its Reset (Host.Cleared), once, at load.
using System.Runtime.CompilerServices;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UnityEngine.Networking
{
    internal static class Registration
    {
#pragma warning disable CA2255 // a module initializer is the point here: it runs once when the stand-in loads
        [ModuleInitializer]
        internal static void Register()
#pragma warning restore CA2255
        {
            Host.BeforeUpdate += VideoPlayer.Tick;
            Host.Cleared += () =>
            {
                WebTransport.Clear();
                VideoPlayer.Clear();
                Graphic.ClearDefaultMaterial();
            };
        }
    }
}
