/*
 * Plays a spinning, growing, fading sprite burst on each Show and keeps the object across scene
 * loads. Start records the authored scale and alpha as targets, then Init hides the sprite.
 * ShowHandler runs spin, growth and fade in parallel. Show should run only after Start, or the
 * targets are still zero.
 */
using System.Collections;
using UnityEngine;

public class TapEffect : MonoBehaviour {

    Vector3 maxScale;
    float maxAlpha;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // The captured values become the targets for GrowTo and FadeTo.
        maxScale = transform.localScale;
        maxAlpha = Sprite.color.a;
        Init();
    }

    SpriteRenderer sprite;

    SpriteRenderer Sprite { get { if (sprite == null) sprite = GetComponent<SpriteRenderer>(); return sprite; } }

    void Init()
    {
        // Ends any earlier burst, including the endless Rotate, before resetting to zero scale and
        // zero alpha.
        StopAllCoroutines();
        Sprite.transform.localScale = Vector3.zero;
        Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 0);
    }

    public void Show()
    {
        Init();
        StartCoroutine(ShowHandler());
    }

    IEnumerator ShowHandler()
    {
        // Spins at 50 degrees per second until the next Init stops it.
        StartCoroutine(Rotate(50));
        StartCoroutine(GrowTo(maxScale.x, 0.5f));
        // The fade-in and growth both last 0.5 s. The 0.1 s fade-out starts only when the fade-in
        // ends.
        yield return StartCoroutine(FadeTo(maxAlpha, 0.5f));
        yield return StartCoroutine(FadeTo(0f, 0.1f));
    }

    IEnumerator Rotate(float speed)
    {
        WaitForEndOfFrame EOF = new WaitForEndOfFrame();
        while (true)
        {
            yield return EOF;
            Sprite.transform.eulerAngles+=(new Vector3(0, 0, speed*Time.deltaTime));
        }
    }

    IEnumerator GrowTo(float x,float time)
    {
        float count = 0;
        // Uses the x scale alone, so scaling stays uniform in x and y. Z is held at 1.
        float originalValue = Sprite.transform.localScale.x;
        while (count < 1)
        {
            Sprite.transform.localScale =new Vector3( Mathf.Lerp(originalValue, x, count), Mathf.Lerp(originalValue, x, count),1);
            count += (Time.deltaTime / time);
            yield return new WaitForEndOfFrame();
        }
        Sprite.transform.localScale = new Vector3( x, x,1);
    }

    IEnumerator FadeTo(float x, float time)
    {
        float count = 0;
        float originalValue = Sprite.color.a;
        while (count < 1)
        {
            Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, Mathf.Lerp(originalValue, x, count));
            count += (Time.deltaTime / time);
            yield return new WaitForEndOfFrame();
        }
        // Sets the exact target alpha, because the lerp loop stops just short of count 1.
        Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, x);
    }
}
