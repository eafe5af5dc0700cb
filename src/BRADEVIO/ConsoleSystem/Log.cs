/*
 * Holds one log entry's text, context number, level and referenced object.
 */
namespace BRADEVIO.ConsoleSystem
{
    public class Log
    {
        public string text;
        public int context;
        public LogLevel logLevel;
        public object objRef;
    }
}
