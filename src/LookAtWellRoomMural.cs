/*
 * Fills the inherited frases array with the mural's two localized lines, then hands control back
 * to LookAtArticle's entry logic.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;

public class LookAtWellRoomMural : LookAtArticle
{
    public override IEnumerator OnEnter()
    {
        frases = new[] { "Al ver la figura comprendí por qué el mural de la entrada parecía incompleto.".To("wellRoomMural_0"), "Un obseno mural cubría la pared de la bodega.".To("wellRoomMural_1") };
        return base.OnEnter();
    }
}
