// Stand-in for Unity: UnityEngine.Input, Touch and KeyCode. The state is what the host side sets
// through Host (SetMouse, PressKey, SetTouches, SetDeviceOrientation); a press (mouse button or key) reads as "down" during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        LeftArrow,
        RightArrow,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static Vector3 MousePosition;
        internal static bool MouseHeld;
        internal static bool MouseDownPending;
        internal static readonly HashSet<KeyCode> KeysDownPending = new HashSet<KeyCode>();
        internal static Touch[] Touches = new Touch[0];
        internal static DeviceOrientation Orientation = DeviceOrientation.Portrait;

        private static bool _mouseDown;
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        static Input()
        {
            Host.BeforeUpdate += StartFrame;
            Host.Cleared += Clear;
        }

        public static Vector3 mousePosition => MousePosition;
        public static Touch[] touches => (Touch[])Touches.Clone();
        public static int touchCount => Touches.Length;
        public static DeviceOrientation deviceOrientation => Orientation;

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && MouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _mouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        /// <summary>Presses made between frames become this frame's "down" flags; last frame's are cleared.</summary>
        private static void StartFrame()
        {
            _mouseDown = MouseDownPending;
            MouseDownPending = false;
            _keysDown.Clear();
            _keysDown.UnionWith(KeysDownPending);
            KeysDownPending.Clear();
        }

        private static void Clear()
        {
            MousePosition = Vector3.zero;
            MouseHeld = false;
            MouseDownPending = false;
            _mouseDown = false;
            KeysDownPending.Clear();
            _keysDown.Clear();
            Touches = new Touch[0];
            Orientation = DeviceOrientation.Portrait;
        }
    }
}
