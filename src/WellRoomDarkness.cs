/*
 * Controls the dark back of the well room through three branches, chosen by Pickman's state and
 * whether Thurber has the lamp. In WELL_ROOM_0, Pickman moves to WELL_ROOM_1 and walks into the
 * dark. Without the lamp, Thurber comments and seenDarkness is set, which WallLamp checks. With
 * the lamp, the darkness is lifted and faded out. lifted persists, so OnEnter keeps the overlay
 * hidden on later entries and WallLamp drops its reluctance line.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityEngine;

[System.Serializable]
public class WellRoomDarknessData : ArticleData
{
    public bool lifted;
    public int lookedAt;
}

public class WellRoomDarkness : Article
{
    public WellRoomDarknessData Data { get; private set; }

    /// <summary>
    /// Overlay object whose sprite alpha LightUp fades; it is deactivated once the darkness is
    /// lifted.
    /// </summary>
    public GameObject fullDarkness;
    public Transform thurberPosition;
    
    public override void Config(Data forcedData)
    {
        Data = Associate<WellRoomDarknessData>();
    }

    public override IEnumerator OnEnter()
    {
        fullDarkness.SetActive(!Data.lifted);
        yield break;
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        yield return WaitFor(0.1f, InteractionType.NOT_INTERACTIVE);
        var pickman = Find<Pickman>();
        var player = Find<Thurber>();
        if (pickman.Data.state == PickmanState.WELL_ROOM_0)
        {
            pickman.Data.state = PickmanState.WELL_ROOM_1;
            yield return WaitFor(pickman.Say("Acompáñame, Thurber.".To("darkness_0")));
            GameplayControl.TimeSkippable = false;
            var thinkWait = player.Say("Fue lo que Pickman me dijo antes de internarse en la oscuridad de la habitación.".To("darkness_1"));
            pickman.Data.moveSpeed = 1.5f;
            var moveWait = pickman.Move(GameObject.Find("PickmanPositionDarkness0").transform.position);
            yield return WaitFor(moveWait);
            // thinkWait starts as the narration's duration, and each move's duration is subtracted
            // to leave only the remaining speech time: a 6 s line with moves of 2 s and 3 s waits
            // 1 s more.
            thinkWait -= moveWait;
            pickman.Data.moveSpeed = 3f;
            moveWait = pickman.Move(GameObject.Find("PickmanPosition1").transform.position);
            yield return WaitFor(moveWait);
            thinkWait -= moveWait;
            yield return WaitFor(thinkWait);
            GameplayControl.TimeSkippable = true;
        }
        else if (!player.Data.hasLamp)
        {
            // Set on every lampless look, including the first, which is one of the conditions
            // WallLamp checks before its second line.
            player.Data.seenDarkness = true;
            switch (Data.lookedAt)
            {
                case 0:
                    yield return WaitFor(player.Say("La oscuridad que envolvía el fondo de la bodega era impenetrable.".To("darkness_2")));
                    Data.lookedAt++;
                    break;
                default:
                    yield return WaitFor(player.Say("Me resultó imposible seguir a Pickman sin algún tipo de iluminación. Aún hoy evito imaginar el origen de su antinatural visión nocturna.".To("darkness_3")));
                    break;
            }
        }
        else
        {
            // Cleared before the narration so the lighting sequence runs only once.
            Data.interactive = false;
            yield return WaitFor(player.Say("La lámpara de queroseno me permitió iluminar el resto de la bodega.".To("darkness_4")));
            Data.lifted = true;
            GameplayControl.TimeSkippable = false;
            // Input and time skipping stay off through the walk, the lamp sound and the fade, and
            // are restored before Pickman's apology.
            InputControl.Interactive = false;
            yield return WaitFor(player.Move(thurberPosition.position), InteractionType.INHERIT);

            yield return WaitFor(1, InteractionType.INHERIT);
            AudioManager.Instance.PostEvent("Light_Oil_Lamp");
            yield return WaitFor(1, InteractionType.INHERIT);
            yield return StartCoroutine(LightUp());
            yield return WaitFor(1, InteractionType.INHERIT);
            GameplayControl.TimeSkippable = true;
            InputControl.Interactive = true;
            yield return WaitFor(pickman.Say("Lo siento, Thurber, mis ojos suelen acostumbrarse rápidamente a la oscuridad.".To("darkness_5")));
            yield return WaitFor(pickman.Say("Este es mi taller privado, aquí es donde alcanzo mi más intensa inspiración.".To("darkness_6")));
        }
    }

    /// <summary>
    /// Fades the overlay alpha from 1 to 0 at 0.9 per second, about 1.1 s in total. The last alpha
    /// set in the loop is still above zero, so the object is then deactivated outright.
    /// </summary>
    private IEnumerator LightUp()
    {
        var fullDarknessRenderer = fullDarkness.GetComponent<SpriteRenderer>();
        var t = 0f;
        while (t < 1)
        {
            fullDarknessRenderer.color = new Color(0, 0, 0, Mathf.Lerp(1, 0, t));
            t += Time.deltaTime * 0.9f;
            yield return new WaitForEndOfFrame();
        }
        fullDarkness.SetActive(false);
    }
}
