/*
 * Container that keeps exactly one child visible, tracked in currentObject. Showing a child hides
 * the current one first. Hiding the current child makes the child at index 0 current again and
 * shows it.
 */
using UnityEngine;

namespace BRADEVIO.UI
{
    /// <summary>
    /// Ui object panel, handles only one object shown at a time.
    /// Set child state must specify the child or its index.
    /// </summary>
    public class UIObjectPanel : UIObjectContainer
    {
        [SerializeField]
        private UIObject currentObject;

        public override void AddUIObject(UIObject obj)
        {

            // The count is read before the base adds obj. The first child stays visible and
            // becomes current unless a serialized current object is already set; every later child
            // is hidden.
            if (objects.Count > 0)
            {
                obj.Hide();
            }
            else if (currentObject == null)
            {
                currentObject = obj;
            }

            base.AddUIObject(obj);
        }

        /// <summary>
        /// Will set child state and hide the current one
        /// </summary>
        /// <param name="name"></param>
        /// <param name="state"></param>
        /// <param name="instant"></param>
        public override void SetChildState(string name, bool state, bool instant = false)
        {
            if (state)
            {
                // currentObject must already be set here, or this call throws.
                currentObject.SetState(false, instant);
                currentObject = GetObject(name);

                currentObject.SetState(true, instant);
            }
            else
            {
                UIObject obj = GetObject(name);

                // Hiding a child that is not current only logs and changes nothing.
                if (obj != currentObject)
                {
                    Debug.Log("[UIObjectPanel] Trying to hide an object already hidden");
                    return;
                }

                obj.SetState(false, instant);

                // Falls back to index 0; hiding child 0 while it is current hides it and then
                // shows it again.
                currentObject = GetObject(0);

                currentObject.SetState(true, instant);
            }
        }

        public override void SetChildState(int index, bool state, bool instant = false)
        {
            if (state)
            {
                currentObject.SetState(false, instant);
                currentObject = GetObject(index);

                currentObject.SetState(true, instant);
            }
            else
            {
                UIObject obj = GetObject(index);

                if (obj != currentObject)
                {
                    Debug.Log("[UIObjectPanel] Trying to hide an object already hidden");
                    return;
                }

                obj.SetState(false, instant);

                currentObject = GetObject(0);

                currentObject.SetState(true, instant);
            }
        }
    }
}
