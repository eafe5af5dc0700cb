/*
 * Handles interaction with the sketches, with dialogue that changes as lookedAt grows. After the
 * player character speaks, the handler reads the StartRoom data and can have the Pickman character
 * comment and then walk to the well room. Finally it marks the sketches as checked in that shared
 * room state.
 */
using BRADEVIO.Localizations;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SketchesData : ArticleData
{
  public int lookedAt;
}

public class Sketches : Article
{
  public SketchesData Data { get; private set; }

  public override void Config(Data forcedData)
  {
    Data = Associate<SketchesData>();
  }

  protected override IEnumerator OnInteraction(Article article)
  {
    yield return WaitFor(0.1f);
    // The first two looks each play a different pair of lines and increment lookedAt; from the
    // third look on, only the default line plays.
    switch(Data.lookedAt)
    {
      case 0:
        Data.lookedAt++;
        yield return WaitFor(Find<Character>().Say("¡Aquellos bocetos...!".To("sketches_0")));
        yield return WaitFor(Find<Character>().Say("Nauseabundas monstruocidades a medio terminar asomaban en las páginas.".To("sketches_1")));
        break;
      case 1:
        Data.lookedAt++;
        yield return WaitFor(Find<Character>().Say("El fuerte de Pickman siempre fueron los rostros; las expresiones y los razgos de sus personajes resaltaban por su intensidad.".To("sketches_2")));
        yield return WaitFor(Find<Character>().Say("Me sorpredió ver el detalle aplicado desde la temprana etapa de bocetado.".To("sketches_3")));
        break;
      default:
        yield return WaitFor(Find<Character>().Say("Los bocetos prometían convertirse en grandes y aterradoras obras, Pickman era realmente un genio.".To("sketches_4")));
        break;
    }

    var mate = Find<Pickman>();
    var roomData = Find<StartRoom>().Data;
    if(mate != null && roomData.stackedPaintingsChecked && !roomData.sketchesChecked)
    {
      if(roomData.receiptChecked)
      {
        yield return WaitFor(mate.Say("Solo son simples bocetos, déjame mostrarte algo mejor.".To("sketches_5")));
        mate.GoToWellRoom(false);
      }
    }

    // Set after the check above, so the check sees the state from before this interaction.
    roomData.sketchesChecked = true;
  }
}
