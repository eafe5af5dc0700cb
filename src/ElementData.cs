/// <summary>
/// Serializable base record identifying an element by type, id and name.
/// </summary>
[System.Serializable]
public class ElementData : Data
{
    public string elementType;
    public string id;
    public string name;

}
