/*
 * Plays narration when the stack of paintings is inspected, with a per-article counter that picks
 * the lines. It also joins the shared StartRoom progress flags: the first inspection after the
 * sketches and receipt are checked makes Pickman speak and head to the well room.
 */
using BRADEVIO.Localizations;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PaintingsStackData : ArticleData
{
  /// <summary>
  /// Advances 0 to 1 to 2 and then stays at 2, because the default case never increments it.
  /// </summary>
  public int lookedAt;
}

public class PaintingsStack : Article
{
  public PaintingsStackData Data { get; private set; }

  public override void Config(Data forcedData)
  {
    // Binds Data through Associate; OnInteraction reads it, so Config must run before any
    // interaction.
    Data = Associate<PaintingsStackData>();
  }

  protected override IEnumerator OnInteraction(Article article)
  {
    yield return WaitFor(0.1f);
    switch(Data.lookedAt)
    {
      case 0:
        Data.lookedAt++;
        yield return WaitFor(Find<Character>().Say("Examinando las pinturas a medio terminar pude notar que Pickman estaba en la búsqueda de dirigir su estilo a un realismo extremo.".To("paintingsStack_0")));
        break;
      case 1:
        Data.lookedAt++;
        yield return WaitFor(Find<Character>().Say("Aunque las obras, aún incompletas, eran ciertamente impactantes, estaba seguro de que la obsesión de Pickman lo llevaría a superarse aún más.".To("paintingsStack_1")));
        yield return WaitFor(Find<Character>().Say("Más tarde descubriría que estaba en lo correcto, para bien o para mal...".To("paintingsStack_2")));
        break;
      default:
        yield return WaitFor(Find<Character>().Say("Polvorientas obras a medio terminar se apilaban contra la pared.".To("paintingsStack_3")));
        break;
    }

    var mate = Find<Pickman>();
    var roomData = Find<StartRoom>().Data;
    // This runs before stackedPaintingsChecked is set below, so Pickman's line can fire only on
    // the first inspection, and only if both other clues were already checked by then.
    if(mate != null && !roomData.stackedPaintingsChecked)
    {
      if(roomData.sketchesChecked && roomData.receiptChecked)
      {
        yield return WaitFor(mate.Say("Esto es tan solo un desperdicio de buen lienzo, déjame enseñarte algo mejor.".To("paintingsStack_4")));
        mate.GoToWellRoom(true);
      }
    }

    // Set even when Pickman is absent, so later inspections never trigger the well-room move.
    roomData.stackedPaintingsChecked = true;
  }
}
