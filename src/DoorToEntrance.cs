/*
 * Runs the cellar door's interaction, with the outcome chosen by Pickman's state. In WELL_ROOM_0
 * or WELL_ROOM_1 the player either walks out through the door or, with the curtain down, speaks
 * two lines and stays. In WELL_ROOM_2 a closing cutscene plays and then loads the Ending location.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityEngine;

[System.Serializable]
public class DoorToEntranceData : ArticleData
{
}

public class DoorToEntrance : Article
{
    /// <summary>
    /// Passed to ExitTo with doorId when the player leaves in WELL_ROOM_0 or WELL_ROOM_1 while the
    /// curtain is up.
    /// </summary>
    public string location;
    public string doorId;
    public Direction exitDirection;

    public DoorToEntranceData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<DoorToEntranceData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        var player = Find<Character>();
        var pickman = Find<Pickman>();
        // Only WELL_ROOM_2 breaks out to the cutscene below; every other state ends inside this
        // switch.
        switch (pickman.Data.state)
        {
            case PickmanState.WELL_ROOM_0:
            case PickmanState.WELL_ROOM_1:
                // With the curtain up, the player walks 2 units right and exits; with it down, the
                // player only speaks.
                if (!Find<Curtain>().Data.isDown)
                {
                    yield return WaitFor(player.Move(player.transform.position + new Vector3(2f, 0), Direction.IGNORE, true));
                    ExitTo(player.Data.id, location, doorId);
                    yield break;
                }
                yield return WaitFor(player.Say("No había nada que quisiera más que abadonar esa vieja casa y alejarme de Pickman y su retorcido arte, pero no sin antes contemplar por última vez ese horrible cuadro.".To("doorToEntrance_0")));
                yield return WaitFor(player.Say("La conmoción que me provocó lo catalogaban, sin duda, como una obra maestra de una genialidad poca veces vista.".To("doorToEntrance_1")));
                yield break;
            case PickmanState.WELL_ROOM_2:
                break;
            default:
                yield break;
        }

        yield return WaitFor(0.1f, InteractionType.NOT_INTERACTIVE);
        yield return WaitFor(pickman.Say("Tienes razón, Thurber, ya es hora de partir.".To("doorToEntrance_2")));

        // Time skipping is off for the whole cutscene and is restored just before the Ending
        // location loads.
        GameplayControl.TimeSkippable = false;
        yield return WaitFor(1f);
        // This move is not awaited, so the player keeps walking 10 units right while Pickman
        // starts moving after the 0.2 second wait.
        player.Move(player.transform.position + new Vector3(10f, 0), Direction.IGNORE, true);
        yield return WaitFor(0.2f);
        // Pickman walks to the marker at speed 1.5, then at 3 to a point 5 units right of this
        // door's interaction point.
        pickman.Data.moveSpeed = 1.5f;
        yield return WaitFor(pickman.Move(GameObject.Find("PickmanPositionDarkness0").transform.position, Direction.RIGHT));
        pickman.Data.moveSpeed = 3f;
        yield return WaitFor(pickman.Move(Data.interactionPoint.point + new Vector3(5, 0f), Direction.IGNORE, true));
        Find<Globals>().player = string.Empty;
        AudioManager.Instance.PostEvent("Stop_Creatures");
        GameplayControl.TimeSkippable = true;
        LocationLoader.Instance.Load("Ending");
    }
}
