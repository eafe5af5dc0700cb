/// <summary>
/// What a confirmation pop-up asks for; the menu buttons pass these numbers.
/// </summary>
public enum ConfirmType
{
    NONE = 0,
    SAVE = 1,
    LOAD = 2,
    RESTART = 3,
    EXIT = 4,
    CHANGE_LANG = 5
}
