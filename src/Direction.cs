/// <summary>
/// Where a character faces or how it approaches an interaction point.
/// </summary>
public enum Direction
{
    UP = 0,
    RIGHT = 1,
    DOWN = 2,
    LEFT = 3,
    IGNORE = 4,
    DISTANCE = 5,
    CLOSE = 6
}
