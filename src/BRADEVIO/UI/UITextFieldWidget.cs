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
            inputField.text = lastValue = binder.GetValue().ToString();
            inputField.onEndEdit.AddListener(OnEndEdit);
        }

        private void OnEndEdit(string txt)
        {
            if (!canBeEmpty && string.IsNullOrEmpty(txt))
            {
                inputField.text = lastValue;
                return;
            }

            if (txt != lastValue)
            {
                switch (inputField.contentType)
                {
                    case InputField.ContentType.IntegerNumber:
                        binder.SetValue(int.Parse(txt));
                        break;
                    case InputField.ContentType.DecimalNumber:
                        binder.SetValue(float.Parse(txt));
                        break;
                    case InputField.ContentType.Autocorrected:
                    case InputField.ContentType.Standard:
                    default:
                        binder.SetValue(txt);
                        break;
                }

            }
        }

        private void Update()
        {
            string val = binder.GetValue().ToString();
            if (val != lastValue)
            {
                inputField.text = lastValue = val;
            }
        }
    }
}
