/*
 * Title-screen canvas that localizes its start prompt and offers timed fades: the title group's
 * alpha down to zero, and a full-screen cover image up to opaque.
 */
using System.Collections;
using BRADEVIO.Localizations;
using UnityEngine;
using UnityEngine.UI;

public class OpeningCanvas : MonoBehaviour
{
    public CanvasGroup title;
    public Image screenCover;
    public Text startGameMessage;

    void Start()
    {
        // Sets the start prompt through LocaleStringExtension.To when the canvas starts.
        startGameMessage.text = LocaleStringExtension.To("Click para tap", "opening_startGameMsgTap");
    }

    public void FadeOutTitle(float seconds)
    {
        StartCoroutine(FadeCanvasGroupTo(title, 0f, seconds));
    }

    public void FadeOutScene(float seconds)
    {
        StartCoroutine(FadeImageTo(screenCover, 1f, seconds));
    }

    private IEnumerator FadeImageTo(Image image, float x, float time)
    {
        var count = 0f;
        var originalAlpha = image.color.a;
        while (count < 1f)
        {
            // The RGB is forced to white on every frame, so only the alpha of the original tint
            // survives.
            image.color = new Color(1f, 1f, 1f, Mathf.Lerp(originalAlpha, x, count));
            // Progress is deltaTime/time per frame; with time 2.5 at 60 fps that is about 150
            // frames.
            count += Time.deltaTime / time;
            yield return new WaitForEndOfFrame();
        }
        // The target alpha is set exactly after the loop, since count rarely lands on 1.
        image.color = new Color(1f, 1f, 1f, x);
    }

    private IEnumerator FadeCanvasGroupTo(CanvasGroup canvasGroup, float x, float time)
    {
        var count = 0f;
        var originalAlpha = canvasGroup.alpha;
        while (count < 1f)
        {
            canvasGroup.alpha = Mathf.Lerp(originalAlpha, x, count);
            count += Time.deltaTime / time;
            yield return new WaitForEndOfFrame();
        }
        canvasGroup.alpha = x;
    }
}
