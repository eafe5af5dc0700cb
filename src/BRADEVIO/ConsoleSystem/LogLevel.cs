namespace BRADEVIO.ConsoleSystem
{
    /// <summary>
    /// Severity of a console log.
    /// </summary>
    public enum LogLevel
    {
        Info,
        Warning,
        Error
    }
}
