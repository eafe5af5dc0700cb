// Sound-output stand-in: AkSoundEngine (the Wwise sound engine) prints each event it is given and each state change.
using System;
using UnityEngine;

/// <summary>
/// Prints the sound events and states instead of playing them.
/// </summary>
public static class AkSoundEngine
{
    /// <summary>
    /// Prints "sound: event (source name)".
    /// </summary>
    public static void PostEvent(string eventName, GameObject source)
    {
        // Unlike Wwise, this returns no playing ID.
        Console.WriteLine(source != null ? "sound: " + eventName + " (" + source.name + ")" : "sound: " + eventName);
    }

    /// <summary>
    /// Prints "sound state: group = state".
    /// </summary>
    public static void SetState(string group, string state)
    {
        Console.WriteLine("sound state: " + group + " = " + state);
    }
}
