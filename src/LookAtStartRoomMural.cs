/*
 * Supplies the mural's localized description to the base look-at behaviour before it runs.
 */
using BRADEVIO.Localizations;
using System.Collections;

public class LookAtStartRoomMural : LookAtArticle
{
  public override IEnumerator OnEnter()
  {
    frases = new string[] {
        "Una muestra del retorcido arte de Pickman decoraba la pared.".To("startRoomMural_0"),
      };

    return base.OnEnter();
  }
}
