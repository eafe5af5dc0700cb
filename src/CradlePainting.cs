/*
 * Tells the player's thoughts about a cradle painting in stages. lookedAt picks the stage on each
 * interaction and moves on to the next one. Each spoken line is awaited as non-interactive, so a
 * stage finishes before the counter changes.
 */
using BRADEVIO;
using BRADEVIO.Localizations;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CradlePaintingData : ArticleData
{
    /// <summary>
    /// Stage counter: 0 first look, 1 the myth, 2 the short reminder.
    /// </summary>
    public int lookedAt;
}

public class CradlePainting : Article
{
    public new CradlePaintingData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = base.Associate<CradlePaintingData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        Character player = GameElement.Find<Character>();
        switch (Data.lookedAt)
        {
            case 0:
                // The rename happens on the first look only.
                Data.name = "cradlePainting_name_1";
                yield return GameElement.WaitFor(
                    player.Say("Uno de los cuadros ilustraba una cuna y la silueta de una criatura acechando en la ventana.".To("cradlePainting_0")),
                    GameElement.InteractionType.NOT_INTERACTIVE
                );
                Data.lookedAt++;
                break;
            case 1:
                yield return GameElement.WaitFor(
                       player.Say("La escena me remitió al viejo mito del niño suplantado.".To("cradlePainting_1")),
                       GameElement.InteractionType.NOT_INTERACTIVE
                );
                // The three lines play in order because each WaitFor is yielded before the next
                // Say starts.
                yield return GameElement.WaitFor(
                       player.Say("Sé que lo conoces, aquel que cuenta sobre seres extraños que intercambian a los bebés por sus crías.".To("cradlePainting_2")),
                       GameElement.InteractionType.NOT_INTERACTIVE
                );
                yield return GameElement.WaitFor(
                      player.Say("Que son mantenidos por las incautas familias pero van apartándose de lo humano paulatinamente.".To("cradlePainting_3")),
                      GameElement.InteractionType.NOT_INTERACTIVE
                );
                // Advances to 2 only after all three lines have finished.
                Data.lookedAt++;
                break;
            // Case 2 does not increment, so the reminder repeats; with no default case, any other
            // value speaks nothing.
            case 2:
                yield return GameElement.WaitFor(
                      player.Say("Se trataba del cuadro de la cuna, el del niño cambiado.".To("cradlePainting_4")),
                      GameElement.InteractionType.NOT_INTERACTIVE
                );
                break;
        }
    }
}
