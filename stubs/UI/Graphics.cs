// Engine stand-in: UnityEngine.UI's graphics (Graphic, Text, Image): their state and screen-rect hit test, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        /// <summary>Whether the screen point lies in the RectTransform's screen rect.</summary>
        internal bool Holds(Vector2 point)
        {
            return transform is RectTransform rect && rect.ScreenRect.Contains(point);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
