/// <summary>
/// How far Pickman has led the visit.
/// </summary>
public enum PickmanState
{
    INITIAL_ROOM = 0,
    WELL_ROOM_0 = 1,
    WELL_ROOM_1 = 2,
    WELL_ROOM_2 = 3
}
