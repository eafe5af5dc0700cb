/*
 * Shows a PropertyBinder value in a Text component. Update polls the binder each frame and writes
 * the text only when its string form changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using BRADEVIO.Serialization;

namespace BRADEVIO.UI
{
    [RequireComponent(typeof(Text))]
    public class UITextWidget : UIWidget
    {
        [SerializeField]
        private PropertyBinder binder;

        private Text textComponent;
        private string lastValue;

        private void Start()
        {
            textComponent = GetComponent<Text>();

            binder.Bind();

            // Uses the current culture, unlike UITextFieldWidget; a null value becomes an empty
            // string.
            lastValue = Convert.ToString(binder.GetValue());
            textComponent.text = lastValue;
        }

        private void Update()
        {
            string val = Convert.ToString(binder.GetValue());
            if(val != lastValue)
            {
                textComponent.text = lastValue = val;
            }
        }
    }
}
