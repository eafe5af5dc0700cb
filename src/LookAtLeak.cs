/*
 * Gives LookAtArticle two localized descriptions of the leaking house and then defers to the base
 * enter logic.
 */
using System.Collections;
using BRADEVIO.Localizations;

public class LookAtLeak : LookAtArticle
{
    #region Methods
    public override IEnumerator OnEnter()
    {
        frases = new[] 
        {
            LocaleStringExtension.To("La vieja casa parecía a punto de derrumbarse.", "leak_0"),
            LocaleStringExtension.To("Una enorme gotera marcaba el techo y las paredes.", "leak_1")
        };

        return base.OnEnter();
    }
    #endregion
}
