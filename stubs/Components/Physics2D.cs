// Engine stand-in: 2D box colliders and their queries, and the 3D ray casts (no 3D colliders: they hit nothing).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Bounds bounds => WorldBox.Of(transform, offset, Size);

        internal virtual Vector2 Size => Vector2.zero;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>Enabled colliders on active objects in the layers of the mask, in creation order.</summary>
        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        static bool Holds(Collider2D collider, Vector2 point)
        {
            var b = collider.bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        /// <summary>Colliders holding the point, lowest z first (ties: last created first).</summary>
        static List<Collider2D> At(Vector2 point, int layerMask)
        {
            var hits = Colliders(layerMask).Where(c => Holds(c, point)).Reverse().ToList();
            return hits.OrderBy(c => c.transform.position.z).ToList();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = Physics.DefaultRaycastLayers)
        {
            return At(point, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = Physics.DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c =>
            {
                var b = c.bounds;
                float dx = Mathf.Max(Mathf.Abs(point.x - b.center.x) - b.extents.x, 0f);
                float dy = Mathf.Max(Mathf.Abs(point.y - b.center.y) - b.extents.y, 0f);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        /// <summary>The colliders at the ray's origin point that lie ahead of it within distance, nearest first.</summary>
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            // Tests only the origin point and ignores the ray's direction, unlike Unity, which
            // casts along the ray. Here a collider counts only if it covers the origin's x and y
            // and lies at or beyond its z, within distance.
            return At(ray.origin, layerMask)
                .Where(c => c.transform.position.z >= ray.origin.z && c.transform.position.z - ray.origin.z <= distance)
                .Select(c => new RaycastHit2D { collider = c })
                .ToArray();
        }

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            return GetRayIntersectionAll(ray, distance, layerMask).FirstOrDefault();
        }
    }

    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // Always misses, whereas Unity tests 3D colliders along the ray.
            hitInfo = default;
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // Always empty, whereas Unity returns the 3D colliders hit along the ray.
            return new RaycastHit[0];
        }
    }
}
