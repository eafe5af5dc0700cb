using UnityEngine;

/// <summary>
/// Where a character stands to interact with an element, and how it faces there.
/// </summary>
[System.Serializable]
public struct InteractionPointData
{
    public Vector3 point;
    public Direction direction;
}
