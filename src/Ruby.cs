/*
 * Ruby keeps a serializable RubyData with a shines flag, bound from the data passed to Config;
 * interacting with it does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RubyData : ArticleData
{
    public bool shines = false;
}

public class Ruby : Article
{
    #region Properties
    public RubyData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<RubyData>(forcedData);
    }

    protected override IEnumerator OnInteraction(Article other)
    {
        yield break;
    }
    #endregion
}
