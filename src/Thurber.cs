/*
 * Character with lamp and darkness flags, whose Tick mirrors the current talk transcript into an
 * on-screen subtitle and hides the subtitle box when nothing is being said.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ThurberData : CharacterData
{
  public bool hasLamp = false;
  public bool seenDarkness = false;
}

public class Thurber : Character
{
  public ThurberData Data { get; private set; }
  Text subs;

  public override void Config(Data forcedData)
  {
    Data = Associate<ThurberData>();
  }

  protected override IEnumerator OnInteraction(Article article)
  {
    yield break;
  }

  protected override void Tick()
  {
    base.Tick();
    if(subs == null)
      subs = GameObject.Find("TalkHolder").GetComponentsInChildren<Text>(true)[1];
    subs.text = TalkTranscript;
    // The grandparent object is active only while the transcript is not empty.
    subs.transform.parent.parent.gameObject.SetActive(TalkTranscript.Length > 0);
  }
}
