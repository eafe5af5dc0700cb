/// <summary>
/// Serializable record of the player and the current location, stored as strings.
/// </summary>
[System.Serializable]
public class DefaultGlobalsData : Data
{
    public string player;
    public string currentLocation;
}
