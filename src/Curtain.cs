/*
 * Stages the curtain reveal. On entering, the curtain shows the idle or the fallen animation
 * according to its saved state. On interaction, Pickman and the player speak, the player walks up,
 * the curtain drops halfway through Pickman's Reveal animation, the final painting and the picture
 * become interactable, and the screen overlay fades while creature audio starts. Only when the
 * whole sequence has finished are isDown set and interactive cleared; Picture.OnEnter reads isDown
 * for its own interactivity.
 */
using System.Collections;
using BRADEVIO;
using BRADEVIO.Localizations;
using UnityStandardAssets.ImageEffects;
using UnityEngine;

public class Curtain : Article
{
    public Transform beholdPosition;
    public CurtainData Data { get; private set; }

    public override void Config(Data forcedData)
    {
        Data = Associate<CurtainData>();
    }

    public override IEnumerator OnEnter()
    {
        // A curtain already marked down shows Curtain_down instead of replaying the fall.
        PlayAnimation(!Data.isDown ? "Curtain_idle" : "Curtain_down");
        yield break;
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        yield return WaitFor(0.1f, InteractionType.NOT_INTERACTIVE);
        
        var pickman = Find<Pickman>();
        var player = Find<Character>();

        yield return WaitFor(pickman.Say("Esta es mi última pintura.".To("curtain_0")), InteractionType.NOT_INTERACTIVE);
        yield return WaitFor(player.Say("La forma en la que Pickman dijo esas palabras, coronadas con una desagradable e irónica risa, no pudieron prepararme para lo que vi.".To("curtain_1")), InteractionType.NOT_INTERACTIVE);

        GameplayControl.TimeSkippable = false;
        yield return WaitFor(player.Move(Data.interactionPoint.point, Direction.RIGHT), InteractionType.NOT_INTERACTIVE);

        var playDuration = pickman.PlayAnimation("Reveal");
        // Waits half of the duration PlayAnimation returns, so the drop sound and the fall start
        // midway through Pickman's Reveal.
        yield return WaitFor(playDuration * 0.5f, InteractionType.NOT_INTERACTIVE);

        AudioManager.Instance.PostEvent("Curtain_Drop", gameObject);
        yield return WaitFor(PlayAnimation("Curtain_fall"), InteractionType.NOT_INTERACTIVE);

        // Both articles become interactable only at this point in the sequence, after the curtain
        // has fallen.
        Find<FinalPainting>().Data.interactive = true;
        Find<Picture>().Data.interactive = true;
        yield return WaitFor(0.5f, InteractionType.NOT_INTERACTIVE);

        yield return WaitFor(player.Move(beholdPosition.position, Direction.UP), InteractionType.NOT_INTERACTIVE);
        yield return WaitFor(1f, InteractionType.NOT_INTERACTIVE);

        // Started without a yield, so the overlay fade runs alongside the Shock animation instead
        // of delaying it.
        StartCoroutine(FadeCameraOverlay(1, 1));
        AudioManager.Instance.PostEvent("Shock");
        yield return WaitFor(player.PlayAnimation("Shock"), InteractionType.NOT_INTERACTIVE);

        pickman.BecomeNervous();
        AudioManager.Instance.SetState("Creature_Level", "Low");
        AudioManager.Instance.PostEvent("Play_Creatures");
        GameplayControl.TimeSkippable = true;
        yield return WaitFor(player.Say(
            "Al contemplar el cuadro no pude resistir el impulso de emitir un grito de terror que retumbo en todas las esquinas de la bodega.".To("curtain_2")), InteractionType.NOT_INTERACTIVE);

        Data.isDown = true;
        Data.interactive = false;
    }

    /// <summary>
    /// Lerps the main camera's ScreenOverlay intensity from its current value to x. Each frame
    /// count grows by deltaTime / time, so time 1 takes about one second. The last lerp inside the
    /// loop uses a count below 1, so the assignment after the loop makes the end value exactly x.
    /// </summary>
    IEnumerator FadeCameraOverlay(float x, float time)
    {
        var screenEffect = CameraControl.mainCamera.GetComponent<ScreenOverlay>();
        var count = 0f;
        var originalValue = screenEffect.intensity;
        while (count < 1)
        {
            screenEffect.intensity = Mathf.Lerp(originalValue, x, count);
            count += Time.deltaTime / time;
            yield return new WaitForEndOfFrame();
        }
        screenEffect.intensity = x;
    }
}
