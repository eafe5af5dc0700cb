/*
 * Jitters a UI Text around its starting anchored position with noise, playing one randomly chosen
 * Transitions entry at a time. Update plays the current entry until its duration passes; NextShake
 * then snaps the text back, picks a random entry and chooses a new noise offset. At the start of
 * each entry the alpha fades to that entry's opacity over half its duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShakeTextEffect : MonoBehaviour
{
    [System.Serializable]
    public class Transitions
    {
        public float duration = .5f;
        public float speed = 1;
        public float magnitude = 0.1f;
        public float opacity = 1;
    }

    public Transitions[] transitions;
    Vector2 originalPosition=Vector2.zero;
    Text text;
    RectTransform rectTransform;
    float countDuration = 0;
    int currentIndex = 0;
    float randomStart;

    void Start()
    {
        text = GetComponent<Text>();
        rectTransform = (RectTransform)transform;
        originalPosition = rectTransform.anchoredPosition;
        NextShake();
    }

    void Update()
    {
        // With an empty array nothing moves or fades.
        if (transitions.Length == 0) return;
        if (countDuration < transitions[currentIndex].duration) PlayShake();
        else NextShake();
    }

    void PlayShake()
    {
        // countDuration is 0 only on an entry's first frame, so each entry starts one fade.
        if (countDuration == 0) StartCoroutine(LerpAlpha(transitions[currentIndex].duration * 0.5f, transitions[currentIndex].opacity));
        countDuration += Time.deltaTime;
        float percent = countDuration / transitions[currentIndex].duration;
        // Strength is full for the first half, then falls linearly to 0. Example: percent 0.75
        // gives 1 - 0.5 = 0.5.
        float strength = 1 - Mathf.Clamp((2 * percent) - 1, 0, 1);
        float point = (randomStart + (transitions[currentIndex].speed * percent));
        // x and y sample the noise along different axes, so they move independently.
        float xMove = ((Util.Noise.GetNoise(point, 0, 0) * 2) - 1);
        float yMove = ((Util.Noise.GetNoise(0, point, 0) * 2) - 1);
        xMove *= transitions[currentIndex].magnitude * strength;
        yMove *= transitions[currentIndex].magnitude * strength;
        rectTransform.anchoredPosition = new Vector3(originalPosition.x + xMove, originalPosition.y + yMove);
    }

    IEnumerator LerpAlpha(float seconds, float newAlpha)
    {
        float count = 0;
        float originalAlpha = text.color.a;

        while (count < 1)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(originalAlpha, newAlpha, count));
            count += (Time.deltaTime / seconds);
            yield return new WaitForEndOfFrame();
        }

        text.color = new Color(text.color.r, text.color.g, text.color.b, newAlpha);
    }

    void NextShake()
    {
        currentIndex = UnityEngine.Random.Range(0, transitions.Length);
        countDuration = 0;
        rectTransform.anchoredPosition = originalPosition;
        // A random offset makes each entry sample a different stretch of noise.
        randomStart = UnityEngine.Random.Range(-1000.0f, 1000.0f);
    }
}
