// Replacement for the TextureScale script (outside code): resizes a texture's pixels in place.
using UnityEngine;

public static class TextureScale
{
    /// <summary>Resizes to newWidth x newHeight, each new pixel blending the four nearest old ones.</summary>
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] old = tex.GetPixels();
        int w = tex.width, h = tex.height;
        var result = new Color[newWidth * newHeight];
        float ratioX = newWidth > 1 ? (w - 1f) / (newWidth - 1) : 0f;
        float ratioY = newHeight > 1 ? (h - 1f) / (newHeight - 1) : 0f;
        for (int y = 0; y < newHeight; y++)
        {
            float fy = y * ratioY;
            int y0 = Mathf.Min((int)fy, h - 1), y1 = Mathf.Min(y0 + 1, h - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * ratioX;
                int x0 = Mathf.Min((int)fx, w - 1), x1 = Mathf.Min(x0 + 1, w - 1);
                Color bottom = Color.LerpUnclamped(old[y0 * w + x0], old[y0 * w + x1], fx - x0);
                Color top = Color.LerpUnclamped(old[y1 * w + x0], old[y1 * w + x1], fx - x0);
                result[y * newWidth + x] = Color.LerpUnclamped(bottom, top, fy - y0);
            }
        }
        tex.Reinitialize(newWidth, newHeight);
        tex.SetPixels(result);
        tex.Apply();
    }
}
