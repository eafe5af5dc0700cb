using UnityEngine;

/// <summary>
/// Handles activation of a gameobject when a tangible element is activated.
/// </summary>
public class ElementActivator : MonoBehaviour
{
    /// <summary>
    /// The element to check.
    /// </summary>
    public TangibleElement elementToCheck;

    /// <summary>
    /// The cached data.
    /// </summary>
    private TangibleElementData data;

    public void Start()
    {
        // Read once here, so Update checks the data object that was current at Start.
        data = elementToCheck.Data;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if (elementToCheck == null)
        {
            Destroy(gameObject);
            return;
        }

        // Reveal only while the element is hidden and flagged active; once it is visible, by any
        // means, this object is no longer needed.
        if (elementToCheck.gameObject.activeSelf == false && data.active == true)
        {
            // Reveal
            elementToCheck.gameObject.SetActive(true);
            Destroy(gameObject);
        } else if(elementToCheck.gameObject.activeSelf == true)
        {
            // Auto-destroy this script
            Destroy(gameObject);
        }
    }
}
