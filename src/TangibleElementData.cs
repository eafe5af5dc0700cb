/*
 * Serializable element state with location, position, active flag, interactive flag and
 * interaction point.
 */
using UnityEngine;


[System.Serializable]
public class TangibleElementData : ElementData
{
    public string location;
    public bool active;
    public Vector3 position;
    public bool interactive;
    public InteractionPointData interactionPoint;

}
