/*
 * Describes the wall lamp. The plain line plays unless all three hold: Pickman is in WELL_ROOM_1,
 * the StartRoom lamp data is active and Thurber has seen the darkness. When all three hold, a
 * reluctance line plays while the WellRoom darkness is not lifted, and nothing is said once it is.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;

[System.Serializable]
public class WallLampData : ArticleData
{
}

public class WallLamp : Article
{
    public WallLampData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<WallLampData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        var thurber = Find<Thurber>();
        if (Find<Pickman>().Data.state != PickmanState.WELL_ROOM_1 || !FindData<LampData>("StartRoom").active || !thurber.Data.seenDarkness)
        {
            yield return WaitFor(thurber.Say("Una lámpara de queroseno empotrada en la pared ilumanaba la bodega escasamente.".To("wallLamp_0")));
            yield break;
        }
        if (!FindData<WellRoomDarknessData>("WellRoom").lifted)
        {
            yield return WaitFor(thurber.Say("Pensé en liberar la lámpara empotrada en la pared, pero temía los efectos sobre la vieja mampostería.".To("wallLamp_1")));
        }
    }
}
