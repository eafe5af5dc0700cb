/*
 * Armor keeps a serializable ArmorData with a superCharged flag, bound through Associate from the
 * data passed to Config; interacting with it does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ArmorData : ArticleData
{
    public bool superCharged = false;
}

public class Armor : Article
{
    #region Properties
    public ArmorData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<ArmorData>(forcedData);
    }

    protected override IEnumerator OnInteraction(Article other)
    {
        yield break;
    }
    #endregion
}
