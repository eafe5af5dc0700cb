using UnityEngine;

namespace BRADEVIO.Localizations
{
    /// <summary>
    /// Sets a Text's text to the localized value with the same Key.
    /// </summary>
    public class LocalizeText : MonoBehaviour
    {
        private void Start()
        {
			UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
            text.text = Localization.Get(text.text);
        }
    }
}
