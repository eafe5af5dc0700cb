using UnityEngine;

namespace BRADEVIO
{
    /// <summary>
    /// Index and 2D geometry helpers.
    /// </summary>
    public static class MathTools
    {
        /// <summary>
        /// Wraps an index, negative ones included, into 0..count-1.
        /// </summary>
        public static int WrapIndex(int index, int count)
        {
            return ((index % count) + count) % count;
        }

        /// <summary>
        /// True when segment a-b and segment c-d cross at a point inside both (touching ends do not count).
        /// </summary>
        public static bool LineSegmentCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float denominator = ((b.x - a.x) * (d.y - c.y)) - ((b.y - a.y) * (d.x - c.x));
            if (denominator == 0)
            {
                return false;
            }
            float numerator1 = ((a.y - c.y) * (d.x - c.x)) - ((a.x - c.x) * (d.y - c.y));
            float numerator2 = ((a.y - c.y) * (b.x - a.x)) - ((a.x - c.x) * (b.y - a.y));
            if (numerator1 == 0 || numerator2 == 0)
            {
                return false;
            }
            float r = numerator1 / denominator;
            float s = numerator2 / denominator;
            return r > 0 && r < 1 && s > 0 && s < 1;
        }

        /// <summary>
        /// Squared distance from a point to the segment a-b.
        /// </summary>
        public static float SqrDistanceToSegment(Vector2 point, Vector2 a, Vector2 b)
        {
            Vector2 closest;
            ShortestDistance(point, a, b, out closest);
            return SqrDistance(point, closest);
        }

        /// <summary>
        /// Squared distance between two points.
        /// </summary>
        public static float SqrDistance(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Distance from a point to the segment a-b, and the segment's point closest to it.
        /// </summary>
        public static float ShortestDistance(Vector2 point, Vector2 a, Vector2 b, out Vector2 closest)
        {
            float vx = b.x - a.x;
            float vy = b.y - a.y;
            float lengthSqr = vx * vx + vy * vy;
            float t = lengthSqr == 0 ? 0 : ((point.x - a.x) * vx + (point.y - a.y) * vy) / lengthSqr;
            t = Mathf.Clamp01(t);
            closest = new Vector2(a.x + t * vx, a.y + t * vy);
            return Mathf.Sqrt(SqrDistance(point, closest));
        }
    }
}
