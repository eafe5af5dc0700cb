/*
 * Fades a UI Text's alpha back and forth forever, one direction at a time. Start runs as a
 * coroutine, so the loop begins when the component starts and each fade advances once per frame
 * until the object is disabled or destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlinkTextEffect : MonoBehaviour
{
    public float duration;
    public float minAlpha = 0;
    public float maxAlpha = 1;

    private Text text;

    IEnumerator Start()
    {
        text = GetComponent<Text>();

        float count = 0;
        float originalAlpha = 0;
        float seconds = 0;

        float newAlpha = 0;
        while(true)
        {
            count = 0;
            originalAlpha = text.color.a;
            // newAlpha starts at 0, so with the default minAlpha of 0 the first fade goes to
            // maxAlpha; after that each pass flips to the other bound.
            newAlpha = newAlpha == minAlpha ? maxAlpha : minAlpha;
            // Each one-way fade takes half of duration, so duration 2 gives one second up and one
            // second down.
            seconds = duration * 0.5f;

            while(count < 1)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(originalAlpha, newAlpha, count));
                count += (Time.deltaTime / seconds);
                yield return new WaitForEndOfFrame();
            }

            // count usually passes 1 on the last step, and Mathf.Lerp clamps t, so this sets the
            // alpha exactly to the target.
            text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(originalAlpha, newAlpha, count));
        }
    }
}
