/*
 * Serializable location record that adds no fields to the element data.
 */
using UnityEngine;


[System.Serializable]
public class LocationData : ElementData
{

}
