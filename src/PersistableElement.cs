using System;
using UnityEngine;

public abstract class PersistableElement : MonoBehaviour
{
    protected abstract string Key
    { get; }

    public Data RawData
    { get; protected set; }

    public virtual bool RunUpdate
    { get; set; }

    public virtual void Initialize(bool runtimeCreation, Data forcedData = null)
    {
        RunUpdate = runtimeCreation;

        Config(forcedData);

        if (forcedData != null)
            StoreData();
    }

    public abstract void Config(Data forcedData);

    protected T Associate<T>() where T : Data
    {
        RawData = DataControl.DB.Get<T>(Key);

        if (RawData == null)
        {
            DataControl.DB.Add(Key, (T)Activator.CreateInstance(typeof(T)));
            RawData = DataControl.DB.Get<T>(Key);

            StoreData();
        }

        return (T)RawData;
    }

    protected T Associate<T>(Data data) where T : Data
    {
        RawData = (data != null) ? data : (T)Activator.CreateInstance(typeof(T));
        StoreData();

        return (T)RawData;
    }

    protected virtual void StoreData() { }

    protected virtual void ReadData() { }

    protected virtual void Tick()
    {
        ReadData();
    }

    private void Update()
    {
        if (RunUpdate)
            Tick();
    }
}
