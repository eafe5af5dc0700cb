/*
 * Util.Noise gives smooth 3D gradient noise scaled to 0..1. A 512-entry permutation table is built
 * once from a fixed seed. GetNoise hashes the eight corners of the unit cell around the point
 * through that table. It then takes each corner's gradient dot product with Grad and blends the
 * eight results with the Fade curve through nested Lerp calls.
 */
using UnityEngine;

/// <summary>
/// Small helpers of the game.
/// </summary>
public static class Util
{
    /// <summary>
    /// Perlin's improved gradient noise.
    /// </summary>
    public static class Noise
    {
        private static readonly int[] perm = BuildPermutation();

        /// <summary>
        /// Smooth noise at a point, in 0..1 (0.5 at whole coordinates).
        /// </summary>
        public static float GetNoise(float x, float y, float z)
        {
            // The mask wraps the cell index into 0..255, so the pattern repeats every 256 units,
            // and a negative cell such as -1 becomes 255.
            int xi = (int)Mathf.Floor(x) & 255;
            int yi = (int)Mathf.Floor(y) & 255;
            int zi = (int)Mathf.Floor(z) & 255;
            // Each coordinate becomes its fraction inside the cell, from 0 up to but not including
            // 1; for example, 2.75 gives cell 2 and fraction 0.75.
            x -= Mathf.Floor(x);
            y -= Mathf.Floor(y);
            z -= Mathf.Floor(z);
            float u = Fade(x), v = Fade(y), w = Fade(z);
            // The hash indices can reach 255 + 255 + 1 = 511, which is why the table holds 512
            // entries.
            int a = perm[xi] + yi, aa = perm[a] + zi, ab = perm[a + 1] + zi;
            int b = perm[xi + 1] + yi, ba = perm[b] + zi, bb = perm[b + 1] + zi;
            float n = Lerp(w,
                Lerp(v, Lerp(u, Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1, y, z)),
                    Lerp(u, Grad(perm[ab], x, y - 1, z), Grad(perm[bb], x - 1, y - 1, z))),
                Lerp(v, Lerp(u, Grad(perm[aa + 1], x, y, z - 1), Grad(perm[ba + 1], x - 1, y, z - 1)),
                    Lerp(u, Grad(perm[ab + 1], x, y - 1, z - 1), Grad(perm[bb + 1], x - 1, y - 1, z - 1))));
            // At whole coordinates every offset is zero, so n is 0 and the result is 0.5.
            return Mathf.Clamp01((n + 1) * 0.5f);
        }

        private static float Fade(float t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static float Lerp(float t, float a, float b)
        {
            return a + t * (b - a);
        }

        private static float Grad(int hash, float x, float y, float z)
        {
            // Bit 3 and the value of h choose u and v from x, y and z, and bits 0 and 1 set their
            // signs; for example, h = 5 gives -x + z.
            int h = hash & 15;
            float u = h < 8 ? x : y;
            float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }

        private static int[] BuildPermutation()
        {
            int[] p = new int[512];
            System.Random random = new System.Random(0);
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            // This is a Fisher–Yates shuffle in which j runs over 0..i.
            for (int i = 255; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (p[i], p[j]) = (p[j], p[i]);
            }
            // The second half repeats the first, so indices up to 511 need no wrapping.
            for (int i = 0; i < 256; i++)
            {
                p[i + 256] = p[i];
            }
            return p;
        }
    }
}
