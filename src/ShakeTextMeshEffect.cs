/*
 * Jitters a TextMesh around its starting local position with noise, keeping z fixed and playing
 * one randomly chosen Transitions entry at a time. When an entry's duration passes, NextShake
 * resets the position and picks another entry with a fresh noise offset. Each entry fades the
 * alpha to its opacity over half its duration unless ignoreOpacity is set.
 */
using System.Collections;
using UnityEngine;

public class ShakeTextMeshEffect : MonoBehaviour
{
    [System.Serializable]
    public class Transitions
    {
        public float duration = .5f;
        public float speed = 1;
        public float magnitude = 0.1f;
        public float opacity = 1;
    }

    public bool ignoreOpacity = false;
    public Transitions[] transitions;
    Vector3 originalPosition = Vector3.zero;
    TextMesh text;
    float countDuration = 0;
    int currentIndex = 0;
    float randomStart;

    void Start()
    {
        text = GetComponent<TextMesh>();
        originalPosition = transform.localPosition;
        NextShake();
    }

    void Update()
    {
        if (transitions.Length == 0) return;
        // A negative duration keeps the current entry playing and no other entry is ever picked.
        if (countDuration < transitions[currentIndex].duration || transitions[currentIndex].duration<0) PlayShake();
        else NextShake();
    }

    void PlayShake()
    {
        if (countDuration == 0 && !ignoreOpacity) StartCoroutine(LerpAlpha(transitions[currentIndex].duration * 0.5f, transitions[currentIndex].opacity));
        countDuration += Time.deltaTime;
        float percent = countDuration / transitions[currentIndex].duration;
        // Strength stays at 1 until halfway, then falls to 0. With a negative duration, percent is
        // negative, so strength stays at 1.
        float strength = 1 - Mathf.Clamp((2 * percent) - 1, 0, 1);
        // The noise coordinate advances with speed times progress, starting from randomStart.
        float point = (randomStart + (transitions[currentIndex].speed * percent));
        float xMove = ((Util.Noise.GetNoise(point, 0, 0) * 2) - 1);
        float yMove = ((Util.Noise.GetNoise(0, point, 0) * 2) - 1);
        xMove *= transitions[currentIndex].magnitude * strength;
        yMove *= transitions[currentIndex].magnitude * strength;
        // Only x and y are offset; z keeps its original value.
        transform.localPosition = new Vector3(originalPosition.x + xMove, originalPosition.y + yMove, originalPosition.z);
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
        transform.localPosition = originalPosition;
        randomStart = UnityEngine.Random.Range(-1000.0f, 1000.0f);
    }
}
