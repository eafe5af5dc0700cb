/*
 * Splash screen that preloads the GameStart scene without activating it, waits one second, then
 * fades the logo in, holds it and fades it out. Only after the fade-out does it let the scene
 * activate. FasterTransition speeds up the last three phases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    public Image logo;
    private const float FASTER_MULTIPLIER = 10f;
    private float fast = 0f;

    private IEnumerator Start()
    {
        Input.multiTouchEnabled = false;
        Cursor.visible = false;
        var ap = SceneManager.LoadSceneAsync("GameStart");
        // Holding activation lets the scene load in the background while the logo plays.
        ap.allowSceneActivation = false;

        var waitForFrame = new WaitForEndOfFrame();
        logo.color = new Color(1f, 1f, 1f, 0f);

        // This first one-second wait ignores fast, so it cannot be shortened.
        float count = 0f;
        while (count < 1f)
        {
            count += Time.deltaTime;
            yield return waitForFrame;
        }

        count = 0f;
        while (count < 1)
        {
            logo.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, count));
            // Once fast is 10, count grows 11 times faster, so each remaining phase takes about
            // 1/11 of a second.
            count += (1f + fast) * Time.deltaTime;
            yield return waitForFrame;
        }
        logo.color = new Color(1f, 1f, 1f, 1f);

        count = 0f;
        while (count < 1)
        {
            count += (1f + fast) * Time.deltaTime;
            yield return waitForFrame;
        }

        count = 0f;
        while (count < 1)
        {
            logo.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, count));
            count += (1f + fast) * Time.deltaTime;
            yield return waitForFrame;
        }
        logo.color = new Color(1f, 1f, 1f, 0f);

        // Releasing activation switches to GameStart once loading has reached its ready point.
        ap.allowSceneActivation = true;
    }

    public void FasterTransition()
    {
        fast = FASTER_MULTIPLIER;
    }
}
