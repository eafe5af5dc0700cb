// Engine stand-in: Screen and Cursor, the window's size and the pointer's look (the host reads the look).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public enum CursorMode
    {
        ForceSoftware
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        /// <summary>The texture of the last SetCursor (null: the system's arrow).</summary>
        public static Texture2D CurrentTexture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            CurrentTexture = texture;
        }
    }
}
