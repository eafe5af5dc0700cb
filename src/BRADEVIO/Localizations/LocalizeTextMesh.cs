using UnityEngine;

namespace BRADEVIO.Localizations
{
    /// <summary>
    /// Sets a TextMesh's text to the localized value with the same Key.
    /// </summary>
    public class LocalizeTextMesh : MonoBehaviour
    {
        private void Start()
        {
            TextMesh text = GetComponent<TextMesh>();
            text.text = Localization.Get(text.text);
        }
    }
}
