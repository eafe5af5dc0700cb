/*
 * Supplies three localized lectern descriptions to LookAtArticle, which shows them in order and
 * then keeps repeating the last.
 */
using System.Collections;
using BRADEVIO.Localizations;

public class LookAtLectern : LookAtArticle
{
    #region Methods
    public override IEnumerator OnEnter()
    {
        frases = new[] 
        {
            LocaleStringExtension.To("No había ninguna obra en proceso en el pequeño estudio.", "lectern_0"),
            LocaleStringExtension.To("Por el polvo, resultaba obvio que la habitación no se usaba como taller desde hacía tiempo.", "lectern_1"),
            LocaleStringExtension.To("Algunos atriles estaban apoyados contra la pared, juntando polvo.", "lectern_2")
        };

        return base.OnEnter();
    }
    #endregion
}
