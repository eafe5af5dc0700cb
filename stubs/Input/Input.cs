// Engine stand-in: Input, the engine's keyboard, mouse and touch state of the current frame (fed by EngineHost).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // What the host has set, taken into the frame by NextFrame.
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        internal static Vector3 hostMouse;
        internal static Vector2 hostScroll;
        internal static Touch[] hostTouches = new Touch[0];
        internal static bool hostMousePresent = true;
        internal static bool hostTouchSupported;

        private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        private static Vector3 mouse;
        private static Vector3 lastMouse;
        private static bool framed;
        private static Vector2 scroll;
        private static Touch[] frameTouches = new Touch[0];

        public static Vector3 mousePosition => mouse;
        public static Vector2 mouseScrollDelta => scroll;
        public static bool mousePresent => hostMousePresent;
        public static bool touchSupported => hostTouchSupported;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>True while any key or mouse button is held.</summary>
        public static bool anyKey => keys.Count > 0;

        public static Touch[] touches => (Touch[])frameTouches.Clone();
        public static int touchCount => frameTouches.Length;
        public static Touch GetTouch(int index) => frameTouches[index];

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>"Mouse X" / "Mouse Y": the pointer's movement since the last frame.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X":
                    return mouse.x - lastMouse.x;
                case "Mouse Y":
                    return mouse.y - lastMouse.y;
                default:
                    // Only the two mouse axes exist here, as raw deltas; Unity's default input
                    // settings also define axes such as Horizontal and Vertical.
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        /// <summary>Starts a frame: takes what the host set; the wheel's delta is used up.</summary>
        internal static void NextFrame()
        {
            lastKeys = keys;
            keys = new HashSet<KeyCode>(hostKeys);
            lastMouse = framed ? mouse : hostMouse;
            mouse = hostMouse;
            framed = true;
            scroll = hostScroll;
            hostScroll = Vector2.zero;
            frameTouches = multiTouchEnabled || hostTouches.Length < 2 ? hostTouches : new[] { hostTouches[0] };
        }

        internal static void ResetState()
        {
            hostKeys.Clear();
            keys = new HashSet<KeyCode>();
            lastKeys = new HashSet<KeyCode>();
            hostMouse = mouse = lastMouse = Vector3.zero;
            framed = false;
            hostScroll = scroll = Vector2.zero;
            hostTouches = frameTouches = new Touch[0];
            hostMousePresent = true;
            hostTouchSupported = false;
            simulateMouseWithTouches = true;
            multiTouchEnabled = true;
            Screen.width = 1280;
            Screen.height = 720;
            Cursor.visible = true;
            Cursor.SetCursor(null, Vector2.zero, default);
        }
    }
}
