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

            lastValue = binder.GetValue().ToString();
            textComponent.text = lastValue;
        }

        private void Update()
        {
            string val = binder.GetValue().ToString();
            if(val != lastValue)
            {
                textComponent.text = lastValue = val;
            }
        }
    }
}
