/*
 * Narrates the witch painting over successive looks. The first look renames the article, plays two
 * player lines and increments lookedAt. If Pickman is in WELL_ROOM_1 at that moment, he adds two
 * lines about his ancestor. Later looks play a single line noting the witch's resemblance to
 * Pickman.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;

[System.Serializable]
public class WitchPaintingData : ArticleData
{
    public int lookedAt;
}

public class WitchPainting : Article
{
    public WitchPaintingData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<WitchPaintingData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        yield return WaitFor(0.1f, InteractionType.NOT_INTERACTIVE);
        var pickman = Find<Pickman>();
        var player = Find<Character>();

        // Only 0 and 1 have cases, and case 1 does not increment, so the counter stays at 1 and
        // that line repeats.
        switch (Data.lookedAt)
        {
            case 0:
                Data.name = "witchPainting_name_1";
                yield return WaitFor(player.Say("Una de las pinturas presentaba a una bruja colgada en la Colina Gallows, rodeada por un grupo de criaturas de aspecto canino.".To("witchPainting_0")));
                yield return WaitFor(player.Say("Su cara se asemejaba levemente a la de aquellas criaturas.".To("witchPainting_1")));
                // lookedAt advances whether or not this branch runs, so Pickman's remarks are
                // heard only if he is in WELL_ROOM_1 on the first look.
                if (pickman.Data.state == PickmanState.WELL_ROOM_1)
                {
                    yield return WaitFor(pickman.Say("Pensarás que la brujería de Salem era una locura pero te sorprenderían las cosas que mi tátara-tátara-abuela podría contarte.".To("witchPainting_2")));
                    yield return WaitFor(pickman.Say("Fue colgada allí mismo, en la Colina Gallows.".To("witchPainting_3")));
                }
                Data.lookedAt++;
                break;
            case 1:
                yield return WaitFor(player.Say("El rostro de la bruja tenía un perceptible parecido con el de Pickman.".To("witchPainting_4")));
                break;
        }
    }
}
