/*
 * Keeps its GameObject alive across scene loads and does nothing else.
 */
using UnityEngine;

public class TalkUI : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
