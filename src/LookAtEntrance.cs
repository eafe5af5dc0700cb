/*
 * Supplies two localized entrance descriptions to LookAtArticle before running its base enter
 * logic.
 */
using System.Collections;
using BRADEVIO.Localizations;

public class LookAtEntrance : LookAtArticle
{
    #region Methods
    public override IEnumerator OnEnter()
    {
        // The array is rebuilt on each enter, so the text is looked up again through
        // LocaleStringExtension.To.
        frases = new[] 
        {
            LocaleStringExtension.To("La oscuridad en las laberínticas calles era tal que Pickman tuvo que usar una linterna para guiarnos hasta allí.", "entrance_0"),
            LocaleStringExtension.To("La puerta estaba tan endeble y roída como el resto del lugar.", "entrance_1")
        };

        return base.OnEnter();
    }
    #endregion
}
