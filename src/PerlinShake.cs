using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes its object's local position briefly with noise, then puts it back.
/// </summary>
public class PerlinShake : MonoBehaviour
{
    public float duration = 1f;
    public float magnitude = 0.2f;
    public float speed = 15f;

    private Coroutine shaking;
    private Vector3 origin;

    /// <summary>
    /// Starts a shake (a running one ends first).
    /// </summary>
    public void PlayShake()
    {
        if (shaking != null)
        {
            StopCoroutine(shaking);
            transform.localPosition = origin;
        }
        shaking = StartCoroutine(Shake());
    }

    private IEnumerator Shake()
    {
        origin = transform.localPosition;
        float elapsed = 0;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float strength = magnitude * (1 - Mathf.Clamp01(elapsed / duration));
            float point = 0.5f + elapsed * speed;
            float x = (Util.Noise.GetNoise(point, 0.5f, 0) * 2 - 1) * strength;
            float y = (Util.Noise.GetNoise(0.5f, point, 0) * 2 - 1) * strength;
            transform.localPosition = origin + new Vector3(x, y, 0);
            yield return null;
        }
        transform.localPosition = origin;
        shaking = null;
    }
}
