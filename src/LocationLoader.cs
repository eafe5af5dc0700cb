using BRADEVIO;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocationLoader : MonoSingleton<LocationLoader> {

    public static System.Action OnLoadFinished;

    private AsyncOperation load;

    public void Load(string scene)
    {
        if (load != null)
            return;

        StopAllCoroutines();
        load = SceneManager.LoadSceneAsync(scene);
        load.allowSceneActivation = false;

        StartCoroutine(LocationChange());
    }

    private IEnumerator LocationChange()
    {
        // Get active location and clean it.
        Location locationToUnload = GameElement.Find<Location>();
        if (locationToUnload != null)
        {
            yield return locationToUnload.Clean();
        }

        // Disable pointer events
        InputControl.Interactive = false;
        InputControl.PointerVisible = false;
        GameplayControl.TimeSkippable = false;

        // Using a Black cover in ingame cause the generic data-less loading texture does not cover
        // the whole screen when the game window is too wide/high.
        Image cover = GetComponentInChildren<Image>(true);
        cover.gameObject.SetActive(true);

        yield return FadeTo(cover, 1, 0.5f);

        // Wait until loaded
        while (load.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        // Activate scene
        load.allowSceneActivation = true;

        // Wait until the load is finished
        while (!load.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        load = null;

        // Enable pointer events
        InputControl.Interactive = true;
        InputControl.PointerVisible = true;
        GameplayControl.TimeSkippable = true;

        // Load callback finished
        if (OnLoadFinished != null)
            OnLoadFinished();

        // Bootstrap the game
        Location located = GameElement.Find<Location>();
        if (located != null)
        {
            located.Initialize(true);
        }

        yield return FadeTo(cover, 0, 0.5f);
        cover.gameObject.SetActive(false);
    }

    private IEnumerator FadeTo(Image cover, float x, float time)
    {
        float count = 0;
        float originalAlpha = cover.color.a;

        while (count < 1)
        {
            cover.color = new Color(0, 0, 0, Mathf.Lerp(originalAlpha, x, count));
            count += Time.deltaTime / time;
            yield return new WaitForEndOfFrame();
        }

        cover.color = new Color(0, 0, 0, x);
    }

    private void OnDestroy()
    {
        if (OnLoadFinished != null)
        {
            foreach (System.Delegate d in OnLoadFinished.GetInvocationList())
            {
                OnLoadFinished -= (System.Action)d;
            }
        }
    }
}
