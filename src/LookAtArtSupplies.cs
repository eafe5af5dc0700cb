/*
 * Gives LookAtArticle three localized art-supply descriptions and then runs its base enter logic.
 */
using System.Collections;
using BRADEVIO.Localizations;

public class LookAtArtSupplies : LookAtArticle
{
    #region Methods
    public override IEnumerator OnEnter()
    {
        // The array order sets the sequence shown on successive interactions: first, second, then
        // the third repeated from then on.
        frases = new[] 
        {
            LocaleStringExtension.To("Las herramientas dispersas por el estudio estaban secas y habían conocido un intenso uso.", "artSupplies_0"),
            LocaleStringExtension.To("Los artículos estaban ahora abandonados, Pickman ya no trabajaba en esta habitación.", "artSupplies_1"),
            LocaleStringExtension.To("Algunos artículos de pintura descansaban sobre un estante.", "artSupplies_2")
        };

        return base.OnEnter();
    }
    #endregion
}
