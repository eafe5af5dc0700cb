using BRADEVIO;
using UnityEngine;

/// <summary>
/// Passes the game's sound events and states on to the sound engine.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    /// <summary>
    /// While false, events are not posted.
    /// </summary>
    public bool PostEvents { get; set; } = true;

    /// <summary>
    /// Posts a sound event sounding from source (this object when none).
    /// </summary>
    public void PostEvent(string name, GameObject source = null)
    {
        if (PostEvents)
        {
            AkSoundEngine.PostEvent(name, source != null ? source : gameObject);
        }
    }

    /// <summary>
    /// Sets a state of the sound engine.
    /// </summary>
    public void SetState(string group, string state)
    {
        AkSoundEngine.SetState(group, state);
    }
}
