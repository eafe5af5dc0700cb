/*
 * Loops sprite frames on a UI Image while enabled. Each frame copies its alpha from the parent's
 * Image, so the animation fades together with that cover.
 */
using System.Collections;
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    public Sprite[] frames;
    UnityEngine.UI.Image img;
    UnityEngine.UI.Image cover;

    private void OnEnable()
    {
        // Both images are fetched once; cover requires a parent with an Image.
        if (img == null)
        {
            img = GetComponent<UnityEngine.UI.Image>();
            cover = transform.parent.GetComponent<UnityEngine.UI.Image>();
        }

        // Stops the old loop first, so re-enabling never runs two at once.
        StopAllCoroutines();
        StartCoroutine(Flicker());
    }

    IEnumerator Flicker()
    {
        int i = 0;
        while (true)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, cover.color.a);
            img.sprite = frames[i++];
            // Wraps the index. With 3 frames it shows 0, 1, 2, 0 and so on; frames must be
            // non-empty.
            if (i == frames.Length) i = 0;
            yield return new WaitForSeconds(.15f);
        }
    }
}
