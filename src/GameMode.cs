/// <summary>
/// What the gameplay is doing.
/// </summary>
public enum GameMode
{
    NONE,
    ROAMING,
    CONVERSATION
}
