/*
 * Counts looks at the final painting. The first look renames the article, plays two lines and
 * increments lookedAt; every later look falls to default and plays the second pair.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityEngine;

[System.Serializable]
public class FinalPaintingData : ArticleData
{
    /// <summary>
    /// Only zero versus non-zero matters to the switch; the counter stops at 1 because default
    /// never increments it.
    /// </summary>
    public int lookedAt;
}

public class FinalPainting : Article
{
    public FinalPaintingData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<FinalPaintingData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        var player = Find<Character>();

        switch (Data.lookedAt)
        {
            case 0:
                // Switches the displayed name key as part of the first look.
                Data.name = "finalPainting_name_1";
                yield return WaitFor(player.Say("No fue la escena lo que me arrancó tal terror; no fueron las orejas puntiagudas, las garras o el peludo cuerpo de los monstruos.".To("finalPainting_0")));
                yield return WaitFor(player.Say("¡Fue la técnica de realización! ¡Ese condenado y morboso realismo!".To("finalPainting_1")));
                Data.lookedAt++;
                break;
            default:
                yield return WaitFor(player.Say("La criatura estaba allí frente mí, alimentándose y mirando ferozmente.".To("finalPainting_2")));
                yield return WaitFor(player.Say("Estaba tan definida, tan real, que temía que saltara a la vida en cualquier momento.".To("finalPainting_3")));
                break;
        }
    }
}
