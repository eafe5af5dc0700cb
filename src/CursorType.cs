/// <summary>
/// The cursor's looks.
/// </summary>
public enum CursorType
{
    IDLE,
    INTERACTION,
    BUSY
}
