/*
 * Gives the camera one explanation from Pickman, only while he is in WELL_ROOM_0 and seen is still
 * false; every other interaction falls through to the player's short description.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;

[System.Serializable]
public class PlateCameraData : ArticleData
{
    public bool seen;
}

public class PlateCamera : Article
{
    public PlateCameraData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<PlateCameraData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        yield return WaitFor(0.1f, InteractionType.NOT_INTERACTIVE);
        var pickman = Find<Pickman>();

        if (pickman.Data.state == PickmanState.WELL_ROOM_0 && !Data.seen)
        {
            Data.seen = true;
            yield return WaitFor(pickman.Say("Utilizo esa cámara para fotografiar fondos, de esta manera no tengo que cargar mi equipo por la ciudad para pintar mis escenarios.".To("plateCamera_0")));
            yield break;
        }
        
        // This is the exact negation of the first condition, so whenever the first branch is
        // skipped this one runs.
        if (pickman.Data.state != PickmanState.WELL_ROOM_0 || Data.seen)
        {
            var player = Find<Character>();
            yield return WaitFor(player.Say("Pickman tenía una cámara de fuelle para fotografiar escenarios.".To("plateCamera_1")));
            yield break;
        }
    }
}
