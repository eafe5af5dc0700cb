/*
 * Gives a painting article a description that changes with each look. Config binds the typed data
 * from base.Associate. OnInteraction reads lookedAt to choose the player Character's line, waits
 * for it as non-interactive, then moves the counter on.
 */
using BRADEVIO;
using BRADEVIO.Localizations;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CementeryPaintingData : ArticleData
{
    /// <summary>
    /// Counts looks; goes 0, 1, 2 and stays at 2.
    /// </summary>
    public int lookedAt;
}

public class CementeryPainting : Article
{
    public new CementeryPaintingData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        // forcedData is ignored; Data always comes from Associate.
        Data = base.Associate<CementeryPaintingData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        Character player = GameElement.Find<Character>();
        switch (Data.lookedAt)
        {
            case 0:
                // Only the first look renames the article, before the line is spoken.
                Data.name = "cementeryPainting_name_1";
                yield return GameElement.WaitFor(
                    player.Say("La obra retrataba el cementerio de la Colina Copp con su paisaje actual.".To("cementeryPainting_0")),
                    GameElement.InteractionType.NOT_INTERACTIVE
                );
                Data.lookedAt++;
                break;
            case 1:
                yield return GameElement.WaitFor(
                       player.Say("Me recordaba a 'Necrófago Alimentándose', una obra increíble que el club de arte no quiso exhibir y que el Museo de las Finas Artes no aceptó como obsequio.".To("cementeryPainting_1")),
                       GameElement.InteractionType.NOT_INTERACTIVE
                );
                Data.lookedAt++;
                break;
            // Catches 2 and any other value, so this closing line repeats on every later look.
            default:
                yield return GameElement.WaitFor(
                       player.Say("Representaba a un ser semicanino esperando furtivamente en la oscuridad.".To("cementeryPainting_2")),
                       GameElement.InteractionType.NOT_INTERACTIVE
                );
                break;
        }
    }
}
