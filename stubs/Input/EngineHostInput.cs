// Engine stand-in: the input part of EngineHost, through which the host feeds the screen size, mouse, keys and touches.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetMousePosition(Vector3 screen) => Input.hostMouse = screen;

        /// <summary>Holds or releases a key; mouse buttons are KeyCode.Mouse0..Mouse2. Seen from the next frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                Input.hostKeys.Add(key);
            }
            else
            {
                Input.hostKeys.Remove(key);
            }
        }

        /// <summary>The wheel's movement for the next frame only.</summary>
        public static void SetMouseScroll(Vector2 delta) => Input.hostScroll = delta;

        public static void SetTouches(params Touch[] touches) => Input.hostTouches = touches ?? new Touch[0];

        public static void SetMousePresent(bool present) => Input.hostMousePresent = present;

        public static void SetTouchSupported(bool supported) => Input.hostTouchSupported = supported;
    }
}
