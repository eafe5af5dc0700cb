using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A scene-level element whose data key is the active scene's name.
/// </summary>
public abstract class Location : GameElement
{
    public LocationData Data
    { get { return (LocationData)RawData; } }

    public List<TangibleElement> PresentElements
    { get; private set; }

    public override void Initialize(bool runtimeCreation, Data forcedData = null)
    {
        base.Initialize(runtimeCreation, forcedData);

        // Starts with every TangibleElement in the scene, inactive ones included, and is narrowed
        // in InitializeElements.
        PresentElements = GetAllElements();

        InitializeElements(runtimeCreation);

        // Without runtime creation, only the elements are initialized: no data is read, no element
        // is activated and OnEnter is not run.
        if (!runtimeCreation)
            return;

        ReadData();
        ActivateElements();
        StartCoroutine(OnEnter());
    }

    public IEnumerator Clean()
    {
        // One slot per element plus the location's own OnLeave in the last slot. All of them are
        // awaited together before any element is cleaned.
        IEnumerator[] runningCleaners = new IEnumerator[PresentElements.Count + 1];
        runningCleaners[PresentElements.Count] = OnLeave();

        for (int i = 0; i < PresentElements.Count; i++)
            runningCleaners[i] = PresentElements[i].OnLeave();

        yield return Semaphore.Create().WaitFor(runningCleaners);

        foreach (TangibleElement t in PresentElements)
        {
            // Elements destroyed in the meantime compare equal to null in Unity.
            if (t != null)
                t.Clean();
        }
    }

    protected override string Key
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    protected override void ReadData()
    {
        base.ReadData();
        gameplayName = Data.name;
    }

    void InitializeElements(bool runtimeCreation)
    {
        List<TangibleElementData> elementsData = DataControl.DB.GetElements(this.name);
        List<TangibleElement> elements = new List<TangibleElement>(PresentElements);

        // Scene objects and stored data are matched by GameObject name against the data id.
        List<TangibleElementData> newElementsData = elementsData.FindAll(elem => !elements.Exists(a => a.name == elem.id));
        List<TangibleElement> elementsToDestroy = elements.FindAll(elem => !elementsData.Exists(a => a.id == elem.name));

        // Scene objects without stored data are destroyed only on runtime creation; otherwise they
        // stay and are initialized.
        if (runtimeCreation)
        {
            foreach (TangibleElement elementToDelete in elementsToDestroy)
                Destroy(elementToDelete.gameObject);

            elements.RemoveAll(elem => elementsToDestroy.Contains(elem));
        }

        PresentElements = elements;

        foreach (TangibleElement elem in elements)
            elem.Initialize(runtimeCreation);

        if (!runtimeCreation)
            return;

        // Elements that exist only in data are created after the existing ones are initialized,
        // and they are not added to PresentElements here.
        foreach (ElementData newElemData in newElementsData)
            GameElement.Create(newElemData.id, Type.GetType(newElemData.elementType));
    }

    void ActivateElements()
    {
        foreach (TangibleElement elem in PresentElements)
            elem.Activate();
    }

    List<TangibleElement> GetAllElements()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        GameObject[] rootGameObjects = currentScene.GetRootGameObjects();

        List<TangibleElement> elements = new List<TangibleElement>();

        foreach (GameObject gameObject in rootGameObjects)
            elements.AddRange(gameObject.GetComponentsInChildren<TangibleElement>(true));

        return elements;
    }
}
