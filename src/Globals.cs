/*
 * Globals binds an empty GlobalsData, which adds no fields to DefaultGlobalsData, and Config
 * ignores the data passed in.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalsData : DefaultGlobalsData
{

}

public class Globals : DefaultGlobals
{
    #region Properties
    public GlobalsData Data { get; private set; }
    #endregion

    #region Methods
    public override void Config(Data forcedData)
    {
        Data = Associate<GlobalsData>();
    }
    #endregion
}
