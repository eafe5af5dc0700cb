using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class TangibleElement : GameElement
{
    const string INTERACTION_POINT_NAME = "InteractionPoint";

    Collider2D colliderHotSpot;
    CanvasGroup uiHotSpot;
    InteractionPoint interactionPoint;

    public abstract void Clean();

    public TangibleElementData Data
    { get {return (TangibleElementData)RawData; } }

    public override void Initialize(bool runtimeCreation, Data forcedData = null)
    {
        // The interaction point must exist before base.Initialize, because ReadData and StoreData
        // use it.
        interactionPoint = this.transform.GetComponentInChildren<InteractionPoint>();

        if (interactionPoint == null)
        {
            BuildInteractionPoint();
            interactionPoint = this.transform.GetComponentInChildren<InteractionPoint>();
            interactionPoint.direction = Direction.DISTANCE;
        }

        colliderHotSpot = GetComponent<Collider2D>();

        // An element without a collider gets a CanvasGroup, so its interactivity can be toggled
        // through blocksRaycasts.
        if (colliderHotSpot == null)
        {
            uiHotSpot = GetComponent<CanvasGroup>();

            if (uiHotSpot == null)
                uiHotSpot = gameObject.AddComponent<CanvasGroup>();

        }

        base.Initialize(runtimeCreation, forcedData);

        if (!runtimeCreation)
            return;

        // Captured before ReadData. The Active setter returns early when the object is already
        // inactive, so the activator has to be created explicitly in that case.
        bool wasActive = gameObject.activeInHierarchy;

        ReadData();

        if (!wasActive)
            CreateActivator();
    }

    public virtual void Activate()
    {
        // OnEnter runs only for objects that are active in the hierarchy.
        if(gameObject.activeInHierarchy)
            StartCoroutine(OnEnter());
    }

    public void Interact(Article article = null)
    {
        StartCoroutine(OnInteraction(article));
    }

    protected override string Key
    {
        // Produces the two-segment "scene/name" key that DataControl stores as an element.
        get { return SceneManager.GetActiveScene().name + "/" + name; }
    }

    protected override void StoreData()
    {
        base.StoreData();

        TangibleElementData tData = Data;

        tData.location = SceneManager.GetActiveScene().name;        
        tData.active = Active;
        tData.position = transform.localPosition;

        if (colliderHotSpot != null)
            tData.interactive = colliderHotSpot.enabled;

        // uiHotSpot is only assigned when there is no collider, so at most one of these two
        // branches applies.
        if (uiHotSpot != null)
            tData.interactive = uiHotSpot.blocksRaycasts;

        tData.interactionPoint.point = interactionPoint.Position;
        tData.interactionPoint.direction = interactionPoint.direction;
    }

    protected override void ReadData()
    {
        base.ReadData();

        TangibleElementData tData = Data;

        gameplayName = tData.name;
        Active = tData.active;
        gameObject.transform.localPosition = tData.position;

        if (colliderHotSpot != null)
            colliderHotSpot.enabled = tData.interactive;

        if (uiHotSpot != null)
            uiHotSpot.blocksRaycasts = tData.interactive;

        interactionPoint.Position = tData.interactionPoint.point;
        interactionPoint.direction = tData.interactionPoint.direction;

        // The stored location always follows the scene the element was read in.
        tData.location = SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Unity editor callback that runs when the component is added or reset.
    /// </summary>
    protected void Reset()
    {
        BuildInteractionPoint();

        gameObject.layer = LayerMask.NameToLayer("Interactive");
    }

    protected virtual IEnumerator OnInteraction(Article article)
    { yield break; }

    void BuildInteractionPoint()
    {
        if (GetComponentInChildren<InteractionPoint>() != null)
            return;

        GameObject child = new GameObject(INTERACTION_POINT_NAME);
        child.AddComponent<InteractionPoint>().direction = Direction.DISTANCE;
        child.transform.SetParent(transform);

        child.transform.localPosition = Vector3.zero;
    }

    bool Active
    {
        get { return gameObject.activeInHierarchy; }

        set
        {
            // Only a change to false has an effect, and it deactivates the object through an
            // activator.
            if (Active == value)
                return;

            if (!value)
                CreateActivator();
        }
    }

    void CreateActivator()
    {
        gameObject.SetActive(false);

        // The activator keeps a reference to this element and is named after its data id.
        GameObject activatorObj = new GameObject(Data.id + "Activator");
        ElementActivator activator = activatorObj.AddComponent<ElementActivator>();
        activator.elementToCheck = this;
    }
}
