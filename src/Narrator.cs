/*
 * Narrator character whose NarratorData holds the lamp and darkness flags, and which mirrors its
 * spoken transcript into a UI Text every tick.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class NarratorData : CharacterData
{
    public bool hasLamp = false;
    public bool seenDarkness = false;
}
    
public class Narrator : Character
{
    #region Editor fields
    public Text subs;
    #endregion

    #region Properties
    public NarratorData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<NarratorData>();
    }

    protected override IEnumerator OnInteraction(Article article)
    {
        yield break;
    }

    protected override void Tick()
    {
        base.Tick();
        subs.text = TalkTranscript;
        // The panel two levels above the Text is shown only while the transcript is non-empty, so
        // the subtitles vanish between lines.
        subs.transform.parent.parent.gameObject.SetActive(TalkTranscript.Length > 0);
    }

    #endregion
}
