/*
 * Wraps Application.Quit in a public instance method that event hooks can call.
 */
using UnityEngine;

public class QuitBtn : MonoBehaviour {

    public void Quit()
    {
        Application.Quit();
    }
}
