using UnityEngine;

/// <summary>
/// Abstract parent class for any complex system of sprite animation.
/// </summary>
public abstract class AnimationController : MonoBehaviour
{
    public string sortingLayer = "Default";

    public int orderInLayer;

    /// <summary>
    /// The cache of all Renderers that this system uses.
    /// </summary>
    private Renderer[] controllerRenderers;

    /// <summary>
    /// Gets the rendereres involved.
    /// </summary>
    /// <value>The renderers.</value>
    private Renderer[] Renderers
    {
        get
        {
            // Get the renderers if they are unavailable. Grab all children regardless of their activity.
            if (controllerRenderers == null)
            {
                controllerRenderers = GetComponentsInChildren<Renderer>(true);
            }
            return controllerRenderers;
        }
    }

    /// <summary>
    /// Plays the specified animation.
    /// </summary>
    /// <param name="name">Animation name.</param>
    public abstract float PlayAnimation(string name);

    /// <summary>
    /// Stops all animations.
    /// </summary>
    public abstract void StopAnimation();

    /// <summary>
    /// Returns if the specified animation exists.
    /// </summary>
    /// <returns><c>true</c>, if animation exists, <c>false</c> otherwise.</returns>
    /// <param name="name">Animation name.</param>
    public abstract bool HasAnimation(string name);

    /// <summary>
    /// Gets the duration of the specified animation.
    /// </summary>
    /// <returns>The animation.</returns>
    /// <param name="name">Animation name.</param>
    public abstract float AnimationDuration(string name);

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected virtual void Update()
    {
        // Do the ordering only if we cached the renderers
        if (Renderers == null)
            return;
        // Order all renderers
        foreach (Renderer r in Renderers)
        {
            r.sortingLayerName = sortingLayer;
            r.sortingOrder = orderInLayer;
        }
    }
}
