/// <summary>
/// Serializable base record carrying a type tag for derived data.
/// </summary>
[System.Serializable]
public class Data
{
	public string dataType;
}
