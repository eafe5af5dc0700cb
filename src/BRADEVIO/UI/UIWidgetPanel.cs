/*
 * Container that ensures a layout group matching the serialized layout mode. Its Awake replaces
 * UIObject.Awake entirely, so the animator lookup, registration and hide-on-awake steps are not
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRADEVIO.UI
{
    /// <summary>
    /// UIObject panel able to handle UIWidgets
    /// Has logic to divide Widgets in rows/columns.
    /// </summary>
    public class UIWidgetPanel : UIObjectContainer
    {
        [SerializeField]
        private LayoutMode layout;

        private LayoutGroup currentLayout = null;

        public override void Awake()
        {
            // An existing LayoutGroup is kept as is and the serialized mode is ignored.
            currentLayout = GetComponent<LayoutGroup>();

            if (currentLayout == null && layout != LayoutMode.None)
            {
                AddLayout(layout);
            }
        }

        public void SetLayout(LayoutMode layout, float paddingLeft = 10, float paddingRight = 10, float paddingTop = 10, float paddingBot = 10)
        {
            LayoutGroup layoutGroup = GetComponent<LayoutGroup>();

            if (layoutGroup != null)
            {
                // Destroy takes effect at the end of the frame, after the new layout group is
                // added.
                Destroy(layoutGroup);
            }

            AddLayout(layout);
            this.layout = layout;
        }

        private void AddLayout(LayoutMode layout)
        {
            // None or any unlisted mode adds no layout group.
            switch (layout)
            {
                case LayoutMode.Horizontal:
                    gameObject.AddComponent<HorizontalLayoutGroup>();
                    break;
                case LayoutMode.Vertical:
                    gameObject.AddComponent<VerticalLayoutGroup>();
                    break;
                case LayoutMode.Grid:
                    gameObject.AddComponent<GridLayoutGroup>();
                    break;
            }
        }
    }

}
