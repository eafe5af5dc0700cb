/*
 * Shows and hides a world-space TextMesh label with alpha fades, and turns a shake effect on while
 * the label is visible. SetText drives Show and Hide, and both start the LerpAlpha coroutine. Show
 * can also schedule Hide through HideAfter. Every entry point stops all running coroutines first,
 * so only the latest fade and hide timer stay active.
 */
using System.Collections;
using UnityEngine;

public class FloatingArticleLabel : MonoBehaviour
{
  private const float FADE_IN_TIME = 1f;
  private const float FADE_OUT_TIME = 0.2f;
  private string currentText = string.Empty;
  private TextMesh text;
  private Renderer textRenderer;
  private ShakeTextMeshEffect shakeEffect;

  /// <summary>
  /// Lazy lookups cache the first matching child component, so the label works without wiring these
  /// up in the inspector.
  /// </summary>
  private TextMesh Text
  {
    get
    {
      if(text == null)
      {
        text = GetComponentInChildren<TextMesh>();
      }

      return text;
    }
  }

  private Renderer TextRenderer
  {
    get
    {
      if(textRenderer == null)
      {
        textRenderer = GetComponentInChildren<Renderer>();
      }

      return textRenderer;
    }
  }

  private ShakeTextMeshEffect ShakeEffect
  {
    get
    {
      if(shakeEffect == null)
      {
        shakeEffect = GetComponentInChildren<ShakeTextMeshEffect>();
      }

      return shakeEffect;
    }
  }

  public void Show(float hideAfter = 0)
  {
    // Alpha is forced to 0 so every fade-in starts from fully transparent, even if a fade-out was
    // interrupted part way.
    Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, 0);
    Text.text = currentText;

    // Cancels any fade or pending HideAfter still running, which would otherwise fight the new
    // fade or hide the label early.
    StopAllCoroutines();
    ShakeEffect.enabled = true;
    StartCoroutine(LerpAlpha(FADE_IN_TIME, 1));

    // A hideAfter of zero or less keeps the label up until Hide or SetText is called again.
    if(hideAfter > 0)
    {
      StartCoroutine(HideAfter(hideAfter));
    }
  }

  IEnumerator HideAfter(float time)
  {
    yield return new WaitForSeconds(time);
    Hide();
  }

  public void Hide()
  {
    StopAllCoroutines();
    ShakeEffect.enabled = false;
    StartCoroutine(LerpAlpha(FADE_OUT_TIME, 0));
  }

  public void SetText(string newText, float hideAfter = 0)
  {
    // Setting the same text again returns at once and does not restart the fade-in or the hide
    // timer.
    if(newText == currentText)
    {
      return;
    }

    currentText = newText;

    if(currentText == string.Empty)
    {
      Hide();
      return;
    }

    Show(hideAfter);
    Text.text = newText;
  }

  public float Width
  {
    get
    {
      // Renderer bounds are in world units and follow the current text.
      return TextRenderer.bounds.size.x;
    }
  }

  public float Height
  {
    get
    {
      return TextRenderer.bounds.size.y;
    }
  }

  IEnumerator LerpAlpha(float duration, float newAlpha)
  {
    float count = 0;
    float originalAlpha = Text.color.a;

    while(count < 1)
    {
      Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, Mathf.Lerp(originalAlpha, newAlpha, count));
      // With duration 0.2 and a 60 fps frame time, count rises by about 0.083 a frame, so the fade
      // takes about 12 frames.
      count += (Time.deltaTime / duration);
      yield return new WaitForEndOfFrame();
    }

    Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, newAlpha);
  }
}
