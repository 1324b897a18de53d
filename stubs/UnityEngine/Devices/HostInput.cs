// Host side of the stand-in, not a Unity API: what the simulated user does with the device
// (mouse, keys, touches, holding the phone). Unity's Input reads this state; Host.Reset clears it.
namespace UnityEngine
{
    public static class HostInput
    {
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
    }
}
