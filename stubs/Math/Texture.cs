// Engine stand-in: Texture, Texture2D (size and pixels, no drawing) and Sprite (a blank placeholder).
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            Reinitialize(width, height);
        }

        /// <summary>The pixels, row by row from the bottom left.</summary>
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("SetPixels: the array must hold width * height colors");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Changes the size; the pixels become undefined (blank here).</summary>
        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        /// <summary>Uploads to the graphics card in the engine: nothing to do here.</summary>
        public void Apply()
        {
        }

        internal override Object CloneObject()
        {
            var copy = (Texture2D)base.CloneObject();
            copy.pixels = (Color[])pixels.Clone();
            return copy;
        }
    }

    public class Sprite : Object
    {
    }
}
