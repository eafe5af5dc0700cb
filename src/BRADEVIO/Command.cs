namespace BRADEVIO
{
    /// <summary>
    /// A command parsed from text: the name up to the first name separator, then the parameters split by the parameter separator.
    /// </summary>
    public class Command
    {
        public string Name { get; private set; }

        public string[] Parameters { get; private set; }

        public Command(string text, char nameSeparator, char parameterSeparator)
        {
            int split = text.IndexOf(nameSeparator);
            if (split < 0)
            {
                Name = text;
                Parameters = new string[0];
                return;
            }
            Name = text.Substring(0, split);
            Parameters = text.Substring(split + 1).Split(parameterSeparator);
        }
    }
}
