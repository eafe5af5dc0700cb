/*
 * Shows a fading "no input" indicator with animated dots. Show clears both texts, fades the
 * CanvasGroup in and starts Blink. Hide clears the texts and fades out. Each entry point first
 * stops every running coroutine, so fades and blinking never overlap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NoInputDots : MonoBehaviour
{
    public bool Visible
    {
        // Only false has an effect: it cuts the indicator off at once with no fade. Setting true
        // does nothing.
        set { if (!value) { StopAllCoroutines(); CanvasGroup.alpha = 0; } }
    }

    Text[] texts;
    CanvasGroup canvasGroup;

    Text[] Texts { get { if (texts == null) texts = GetComponentsInChildren<Text>(true); return texts; } }
    CanvasGroup CanvasGroup { get { if (canvasGroup == null)canvasGroup = GetComponent<CanvasGroup>(); return canvasGroup; } }

    public void Show()
    {
        StopAllCoroutines();
        // Needs at least two Text children; inactive ones count.
        Texts[0].text=string.Empty; Texts[1].text=string.Empty;
        StartCoroutine(FadeTo(1,0.5f));
        StartCoroutine(Blink());
    }

    public void Hide()
    {
        StopAllCoroutines();
        Texts[0].text = string.Empty; Texts[1].text = string.Empty;
        StartCoroutine(FadeTo(0, 0.5f));
    }

    IEnumerator FadeTo(float x,float time)
    {
        float count = 0;
        float originalValue =CanvasGroup.alpha;
        while (count < 1)
        {
            CanvasGroup.alpha = Mathf.Lerp(originalValue, x, count);
            // Over 0.5 s at 60 fps, count rises by about 0.033 per frame, which takes about 30
            // frames.
            count += (Time.deltaTime/time);
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact target because the loop ends with count just under 1.
        CanvasGroup.alpha = x;
    }

    IEnumerator Blink()
    {
        WaitForSeconds WFS = new WaitForSeconds(0.5f);
        while (true)
        {
            yield return WFS;
            Texts[0].text += ".";
            Texts[1].text += ".";
            // Only the first text's length is checked. The shown cycle is "", ".", "..", "..." and
            // back, since the fourth dot is cleared in the same frame.
            if (Texts[0].text.Length >= 4)
            {
                Texts[0].text = string.Empty;
                Texts[1].text = string.Empty;
            }
        }
    }
}
