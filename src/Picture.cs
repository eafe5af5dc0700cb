/*
 * Scripts the player taking a crumpled paper from the canvas. Interactivity on entry follows
 * Curtain's isDown. Interaction hides the sprite partway through the grab, breaks the well, shakes
 * the camera with noise enabled, and sends Pickman off. The sequence ends by setting Pickman to
 * WELL_ROOM_2 and deactivating this article. Interactivity is cleared as the first step so the
 * sequence cannot be started again.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityEngine;

[System.Serializable]
public class PictureData : ArticleData
{
}

public class Picture : Article
{
    public PictureData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<PictureData>();
    }

    public override IEnumerator OnEnter()
    {
        // Re-entering the scene after the reveal keeps the paper available because Curtain's
        // isDown is saved.
        Data.interactive = Find<Curtain>().Data.isDown;
        yield break;
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        Data.interactive = false;

        yield return WaitFor(0.1f, InteractionType.NOT_INTERACTIVE);
        var player = Find<Character>();
        var pickman = Find<Pickman>();

        yield return WaitFor(player.Say("Encontré un papel arrugado enganchado al lienzo y lo tomé distraídamente.".To("picture_0")));

        var grabDuration = player.PlayAnimation("GrabPhoto");
        // Splits the grab into 60% and 40%: with a 2 s grab, the sprite is hidden after 1.2 s and
        // the wait resumes for another 0.8 s.
        yield return WaitFor(grabDuration * 0.6f);

        GetComponent<SpriteRenderer>().enabled = false;

        yield return WaitFor(grabDuration*0.4f);
        yield return WaitFor(1);

        var well = Find<Well>();
        well.Break();
        // Follow is cleared while the camera shakes and restored to the player after the narration
        // line.
        CameraControl.Instance.Follow = null;
        CameraControl.mainCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>().enabled = true;
        CameraControl.mainCamera.GetComponent<PerlinShake>().PlayShake();
        yield return WaitFor(player.Say("Repentinamente, un sonido atronador resonó desde la entrada a través del techo abovedado.".To("picture_1")));
        CameraControl.Instance.Follow = player.transform;

        AudioManager.Instance.SetState("Creature_Level", "High");
        yield return WaitFor(pickman.Say("¡Shh!"));
        yield return WaitFor(pickman.Say("<size=25><i>Silencio. Espera aquí.</i></size>".To("picture_2")));

        pickman.Data.moveSpeed = 1.5f;
        // Pickman first steps 0.6 units down at speed 1.5, then heads toward PickmanPosition0 at
        // speed 3.
        yield return WaitFor(pickman.Move(pickman.transform.position- new Vector3(0, 0.6f)));
        pickman.Data.moveSpeed = 3f;
        GameplayControl.TimeSkippable = false;
        var finalPosition = GameObject.Find("PickmanPosition0").transform.position;
        // Waits only half of the move's duration, then stops Pickman and writes finalPosition into
        // his data, so the saved position is the target even though the walk was cut short.
        yield return WaitFor(pickman.Move(finalPosition)*0.5f);
        GameplayControl.TimeSkippable = true;
        pickman.Stop();
        pickman.Data.position = finalPosition;
        yield return WaitFor(1, InteractionType.INHERIT);
        AudioManager.Instance.PostEvent("Pickman_Six_Shots", well.gameObject);
        AudioManager.Instance.SetState("Creature_Level", "Low");
        pickman.Data.state = PickmanState.WELL_ROOM_2;
        Data.active = false;
    }
}
