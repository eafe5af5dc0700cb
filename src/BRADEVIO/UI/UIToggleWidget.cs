/*
 * Syncs a Toggle with a bound bool property in both directions. In each Update a change in the
 * property wins over the toggle; otherwise a click on the toggle is written back to the property.
 */
using UnityEngine;
using UnityEngine.UI;

using BRADEVIO.Serialization;

namespace BRADEVIO.UI
{
    [RequireComponent(typeof(Toggle))]
    public class UIToggleWidget : UIWidget
    {
        [SerializeField]
        private PropertyBinder binder;

        private Toggle toggleComponent;
        private bool lastValue;

        private void Start()
        {
            toggleComponent = GetComponent<Toggle>();

            binder.Bind();

            lastValue = (bool)binder.GetValue();
            toggleComponent.isOn = lastValue;
        }
        private void Update()
        {
            bool val = (bool)binder.GetValue();
            if (val != lastValue)
            {
                toggleComponent.isOn = lastValue = val;
            }
            else if(toggleComponent.isOn != lastValue)
            {
                // lastValue is left unchanged here and catches up on the next frame, when the
                // property reads back the new value.
                binder.SetValue(toggleComponent.isOn);
            }
        }
    }
}
