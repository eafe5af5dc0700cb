// Engine stand-in: Canvas and CanvasGroup, the engine's UI roots and group settings (no drawing).
using System;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        /// <summary>True when every enabled CanvasGroup on the object and its parents passes the test.</summary>
        internal static bool All(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !test(group))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
