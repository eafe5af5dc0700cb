/*
 * Plays dialogue when the rent receipt is inspected, chosen by whether Pickman is present, the
 * shared StartRoom flags and the receipt's own counter. If the stacked paintings and sketches are
 * already checked and the receipt is not, a special sequence makes Pickman go to the well room.
 * Otherwise the counter steps through successive Pickman remarks before settling on one repeated
 * line. Without Pickman only the plain line plays, and no state changes.
 */
using BRADEVIO.Localizations;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ReceiptData : ArticleData
{
  /// <summary>
  /// Counts how far the Pickman dialogue has advanced. Values 0, 1 and 2 pick distinct exchanges,
  /// and anything higher falls to the default line.
  /// </summary>
  public int lookedAt = 0;
}

public class Receipt : Article
{
  public ReceiptData Data { get; private set; }

  public override void Config(Data forcedData)
  {
    Data = Associate<ReceiptData>();
  }

  protected override IEnumerator OnInteraction(Article article)
  {
    yield return WaitFor(0.1f);

    var mate = Find<Pickman>();
    var player = Find<Character>();
    if(mate != null)
    {
      var roomData = Find<StartRoom>().Data;
      // This needs receiptChecked false, so it fires at most once. After it or case 0 runs,
      // receiptChecked is true and the special case is skipped.
      if(roomData.stackedPaintingsChecked && roomData.sketchesChecked && !roomData.receiptChecked)
      {
        // special case
        yield return WaitFor(player.Say("Sobre un mueble encontré un recibo de renta bajo el nombre de Peters.".To("receipt_0")));
        yield return WaitFor(player.Say("Pickman había alquilado el lugar a un siciliano por monedas con un nombre falso.".To("receipt_1")));
        yield return WaitFor(mate.Say("Aquí, en Boston, en el North End, es en donde los artistas deben vivir, Thurber.".To("receipt_2")));
        yield return WaitFor(mate.Say("¿Sabías que toda esta área estuvo conectada por túneles subterráneos que se unían a otras casas, al cementerio y al mar?".To("receipt_3")));
        yield return WaitFor(mate.Say("¿Qué clase de motivaciones conducirían a su utilización?".To("receipt_4")));
        // GoToWellRoom gets false here, while the paintings stack passes true when it ends the
        // same sequence.
        mate.GoToWellRoom(false);
        roomData.receiptChecked = true;
        // Incrementing here means the next visit goes to case 1. For example, special case first
        // gives lookedAt 1, then case 1 gives 2, then case 2 gives 3, and every later visit uses
        // default.
        Data.lookedAt++;
        // Stops the coroutine so the counter switch below does not also run on this visit.
        yield break;
      }

      switch(Data.lookedAt)
      {
        case 0:
          yield return WaitFor(player.Say("Sobre un mueble encontré un recibo de renta bajo el nombre de Peters.".To("receipt_5")));
          yield return WaitFor(player.Say("Pickman había alquilado el lugar a un siciliano por monedas con un nombre falso.".To("receipt_6")));
          yield return WaitFor(mate.Say("Aquí, en Boston, en el North End, es en donde los artistas deben vivir, Thurber.".To("receipt_7")));
          yield return WaitFor(mate.Say("¿Sabías que toda esta área estuvo conectada por túneles subterráneos que se unían a otras casas, al cementerio y al mar?".To("receipt_8")));
          yield return WaitFor(mate.Say("¿Qué clase de motivaciones conducirían a su utilización?".To("receipt_9")));
          Data.lookedAt++;
          // Same dialogue as the special case, but without the well-room move. If the receipt is
          // read first, it sets the flag the paintings stack later checks.
          roomData.receiptChecked = true;
          break;
        case 1:
          yield return WaitFor(mate.Say("Apostaría a que la mayoría de las casas construídas aquí antes del 1700 cuentan con alguna extrañeza en sus bodegas.".To("receipt_10")));
          yield return WaitFor(mate.Say("Con regularidad hay noticias de trabajadores que encuentran arcos tapiados y pozos sin destino en estos lugares antiguos.".To("receipt_11")));
          Data.lookedAt++;
          break;
        case 2:
          yield return WaitFor(mate.Say("La razón por la que alquilé este lugar es por el fascinante pozo de piedra de la bodega.".To("receipt_12")));
          Data.lookedAt++;
          break;
        default:
          yield return WaitFor(player.Say("Era el recibo de alquiler de la casa hecho al nombre falso de Peters.".To("receipt_13")));
          break;
    }
    }
    else
    {
      // With no Pickman, the counter and room flags are left untouched, so his dialogue is still
      // pending if he appears later.
      yield return WaitFor(player.Say("Era el recibo de alquiler de la casa hecho al nombre falso de Peters.".To("receipt_14")));
    }
  }
}
