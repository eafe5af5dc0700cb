/*
 * Pushes the inspector's sorting layer and order onto this object's Renderer every frame and
 * whenever values change in the editor.
 */
using UnityEngine;

public class LayerSorter : MonoBehaviour
{
    public string sortingLayer = "Default";
    public int orderInLayer;

    private Renderer rendererToSort;

    private Renderer Renderer
    {
        get
        {
            // Looks the Renderer up again while it is missing, so a missing component just skips
            // the update.
            if (rendererToSort == null)
            {
                rendererToSort = GetComponent<Renderer>();
            }
            return rendererToSort;
        }
    }

    protected virtual void Update()
    {
        if (Renderer == null) return;
        Renderer.sortingLayerName = sortingLayer;
        Renderer.sortingOrder = orderInLayer;
    }

    private void OnValidate()
    {
        // Makes inspector edits show without entering play mode.
        Update();
    }
}
