using BRADEVIO.Serialization;
using UnityEngine;

namespace BRADEVIO.UI
{
    /// <summary>
    /// Ui Widget. Inherits from UIObject. This class represents an item able to show a property.
    /// depends on Serialization's PropertyBinder class to access reflected property data.
    /// Has a label to show the name of the property.
    /// </summary>
    public class UIWidget : UIObject
    {
        public UnityEngine.UI.Text label;
    }
}
