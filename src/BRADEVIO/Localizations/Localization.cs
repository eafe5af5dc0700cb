using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace BRADEVIO.Localizations
{
    /// <summary>
    /// This component uses a very slimmed down version of CsvHelper to parse the "Locale" CSV files
    /// without all the other .NET dependency overheads and loads a dictionary of all the localized values.
    /// </summary>
    public class Localization : MonoSingleton<Localization>
    {
        private const string LOCALIZATION_PREF = "Localization";
        private const string LOCALIZATION_SUBFOLDER = "Locale";
        private const string FILE_EXT = ".csv";
        private const int KEY_COL = 0;
        private const int VALUE_COL = 1;

        [Tooltip("Language selected by default when there's no locale for the preferred language.")]
        public string defaultLocale = "EN"; // Default language.
        [Tooltip("Forced language for testing. Leave empty for none. Only for the Unity editor.")]
        public string forcedLocale = string.Empty;

        private Dictionary<string, string> translations = new Dictionary<string, string>();

        private string currentLocale = string.Empty;
        private string[] availableLocales;

        public string CurrentLocale
        {
            get
            {
                if (currentLocale == string.Empty)
                    currentLocale = defaultLocale;

                return currentLocale;
            }

            set
            {
                // Setting the current locale again is a no-op: nothing is reloaded and the
                // preference is not rewritten.
                if (currentLocale == value) return;
                translations.Clear();
                currentLocale = value;

                //Load new language translations
                string srcPath = LOCALIZATION_SUBFOLDER 
                    + Path.DirectorySeparatorChar;
                string localeName = currentLocale + FILE_EXT;

                if (!(StreamingAccess.FileExists(srcPath + localeName)))
                {
                    Debug.LogWarning("Translation file for language '"
                        + currentLocale + "' not found. Loading default locale '"
                        + defaultLocale + "'");
                    // Falls back to the default file. The preference written at the end still
                    // stores the requested value, not this fallback.
                    currentLocale = defaultLocale;
                    localeName = currentLocale + FILE_EXT;
                    if (!StreamingAccess.FileExists(srcPath + localeName))
                    {
                        Debug.LogError("Translation default file for language '"
                            + defaultLocale + "' not found.");
                        // Translations stay empty here and the preference is not written, so Get
                        // returns every key unchanged.
                        return;
                    }
                }

                string fileContent = StreamingAccess.GetText(srcPath + localeName);
                // Load all lines
                string[] lines 
                    = fileContent.Split(new string[] { "\n", "\r\n" }, System.StringSplitOptions.None);

                foreach (string line in lines)
                {
                    // Parse them as Csv and load into dictionary
                    string[] fields = ParseFields(line);
                    // Empty lines and lines with a single field are skipped. Columns after the
                    // value are ignored. For a repeated key, the later line wins.
                    if (fields.Length <= VALUE_COL) continue;
                    // Unescape turns sequences such as \n written in the CSV into real characters.
                    translations[fields[KEY_COL]] = Regex.Unescape(fields[VALUE_COL]);
                }

                // Cache last language used in preferences
                PlayerPrefs.SetString(LOCALIZATION_PREF, value);
            }
        }

        public string[] AvailableLocales
        {
            get
            {
                return availableLocales;
            }
        }

        protected override void DoAwake()
        {
            base.DoAwake();
            GetAvailableLocales();

            // On first run, the system language is mapped to a code and stored. Languages missing
            // from the map get defaultLocale.
            if (!PlayerPrefs.HasKey(LOCALIZATION_PREF))
                PlayerPrefs.SetString(LOCALIZATION_PREF, GetLocale(Application.systemLanguage));
            CurrentLocale = PlayerPrefs.GetString(LOCALIZATION_PREF);
        }

        private string GetLocale(SystemLanguage language)
        {
            string result;
            Languages.lang.TryGetValue(language, out result);
            if (result == null) return defaultLocale;
            return result;
        }
        
        /// <summary>
        /// Will return the value of the locale entry with the given key
        /// </summary>
        public static string Get(string key)
        {
            string value;
            // A missing key returns the key itself, which LocaleStringExtension.To relies on.
            if (Instance.translations.TryGetValue(key, out value))
                return value;
            return key;
        }

        /// <summary>
        /// Adapted from CsvHelper ParseFields
        /// </summary>
        private string[] ParseFields(string line)
        {
            if (line.Length == 0) return new string[0];
            // We'll use this to store parsed fields       
            List<string> fields = new List<string>();
            int startIndex = 0;
            string currentField = string.Empty;
            for (int i = 0; i < line.Length; i++)
            {
                // This is the start of a new field
                if (line[startIndex] == '"')
                {
                    // At i == startIndex the opening quote is skipped, not copied into the field.
                    if (startIndex != i)
                    {
                        // Grab the field
                        if (line[i] == '"')
                        {
                            // Look ahead for an escaped quote
                            if (!(line.Length - 1 >= i + 1 && line[i + 1] == '"'))
                            {
                                //Closed quote found
                                fields.Add(currentField);
                                // +2 steps over the closing quote and the comma after it. The i++
                                // plus the loop's increment lands i on the next field's start.
                                startIndex = i + 2;
                                i++;
                                currentField = string.Empty;
                                continue;
                            }
                        }
                        currentField += line[i];
                        // A doubled quote inside quotes keeps one quote and skips the second.
                        if (line[i] == '"') i++;
                    }
                }
                else if (line[i] == ',')
                {
                    //No quotes, add data and continue;
                    fields.Add(currentField);
                    startIndex = i + 1;
                    currentField = string.Empty;
                }
                else
                {
                    currentField += line[i];
                    // An unquoted field is only added at a comma or at the last character. A
                    // trailing comma therefore adds no empty last field.
                    if (i == line.Length - 1)
                        fields.Add(currentField);
                }
            }
            return fields.ToArray();
        }
        
        /// <summary>
        /// Resets the component with its default values.
        /// </summary>
        private void Reset()
        {
            dontDestroyOnLoad = true;
        }

        /// <summary>
        /// Gets all the available locales.
        /// </summary>
        private void GetAvailableLocales()
        {
            // Search in static folder.
            string srcFolder = LOCALIZATION_SUBFOLDER
               + Path.DirectorySeparatorChar;

            // Search for csv file.
            List<string> allLocalesList
                = new List<string>(Languages.lang.Values.Distinct());
            // Only codes with a file under Locale are listed. Distinct above checks ZH once,
            // although three languages map to it.
            List<string> availableLocalesList = new List<string>();
            foreach (string l in allLocalesList)
            {
                if (StreamingAccess.FileExists(srcFolder + l + FILE_EXT))
                    availableLocalesList.Add(l);
            }

            availableLocales = availableLocalesList.ToArray();
        }
    }
}
