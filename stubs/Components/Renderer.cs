// Engine stand-in: Renderer, SpriteRenderer, MeshRenderer and TextMesh (state and bounds, no drawing).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        /// <summary>World box centred on the transform's position.</summary>
        public Bounds bounds => WorldBox.Of(transform, Vector2.zero, Size);

        internal virtual Vector2 Size => Vector2.zero;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>Sized from a TextMesh on the same object: 0.1 wide and 0.2 high per character and line.</summary>
        internal override Vector2 Size
        {
            get
            {
                var mesh = GetComponent<TextMesh>();
                if (mesh == null)
                {
                    return Vector2.zero;
                }
                int width = 0;
                var lines = (mesh.text ?? "").Split('\n');
                foreach (var line in lines)
                {
                    width = Math.Max(width, line.Length);
                }
                return new Vector2(width * 0.1f, lines.Length * 0.2f) * mesh.characterSize;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
    }

    /// <summary>World boxes of renderers and colliders: position plus scaled offset, size times world scale.</summary>
    internal static class WorldBox
    {
        internal static Bounds Of(Transform t, Vector2 offset, Vector2 size)
        {
            var s = t.lossyScale;
            var p = t.position;
            return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
                              new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
        }
    }
}
