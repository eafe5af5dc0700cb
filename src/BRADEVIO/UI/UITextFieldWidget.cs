/*
 * Binds an InputField to a PropertyBinder in both directions, with lastValue as the shared record
 * of the shown text. Start binds the property and shows its value, OnEndEdit parses the edited
 * text by content type and writes it to the binder, and Update polls the binder each frame to
 * refresh the field. Invariant culture is used for both formatting and parsing, so "1.5"
 * round-trips whatever the device locale.
 */
using System;
using System.Globalization;
using BRADEVIO.Serialization;

using UnityEngine;
using UnityEngine.UI;

namespace BRADEVIO.UI
{
    [RequireComponent(typeof(InputField))]
    public class UITextFieldWidget : UIWidget
    {
        [SerializeField]
        bool canBeEmpty = true;

        private InputField inputField;
        private string lastValue;

        [SerializeField]
        private PropertyBinder binder;

        private void Start()
        {
            //Get references
            inputField = GetComponent<InputField>();
            //Bind properties
            binder.Bind();
            inputField.text = lastValue = Convert.ToString(binder.GetValue(), CultureInfo.InvariantCulture);
            inputField.onEndEdit.AddListener(OnEndEdit);
        }

        private void OnEndEdit(string txt)
        {
            // When empty input is not allowed, the last shown value is restored.
            if (!canBeEmpty && string.IsNullOrEmpty(txt))
            {
                inputField.text = lastValue;
                return;
            }

            // Unchanged text is not written back to the binder.
            if (txt != lastValue)
            {
                switch (inputField.contentType)
                {
                    case InputField.ContentType.IntegerNumber:
                        int intValue;
                        // A successful parse does not update lastValue; Update does that next
                        // frame. For example, typing "012" stores 12, then the field is reset to
                        // "12".
                        if (int.TryParse(txt, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                        {
                            binder.SetValue(intValue);
                        }
                        else
                        {
                            // Unparsable text such as "12a" is replaced by the last shown value.
                            inputField.text = lastValue;
                        }
                        break;
                    case InputField.ContentType.DecimalNumber:
                        float floatValue;
                        if (float.TryParse(txt, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                        {
                            binder.SetValue(floatValue);
                        }
                        else
                        {
                            inputField.text = lastValue;
                        }
                        break;
                    case InputField.ContentType.Autocorrected:
                    case InputField.ContentType.Standard:
                    default:
                        // Any other content type stores the raw string.
                        binder.SetValue(txt);
                        break;
                }

            }
        }

        private void Update()
        {
            string val = Convert.ToString(binder.GetValue(), CultureInfo.InvariantCulture);
            if (val != lastValue)
            {
                inputField.text = lastValue = val;
            }
        }
    }
}
