/*
 * Checks how the Localization component picks its locale and translates keys and text components.
 * The saved preference comes first, then the system UI culture, then a fallback. Locale changes
 * are saved to PlayerPrefs, and locale CSV files are parsed from streaming assets. Each test
 * starts a fresh component through StartLocalization after preparing the preference, culture or
 * file it depends on.
 */
using System.Globalization;
using System.IO;
using BRADEVIO.Localizations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Framework
{
    public class LocalizationTests : EngineTest
    {
        /// <summary>
        /// This is the PlayerPrefs key under which the locale code is read and saved.
        /// </summary>
        const string Pref = "Localization";

        static Localization StartLocalization()
        {
            return new GameObject("Localization").AddComponent<Localization>();
        }

        [Fact]
        public void TheSavedLocaleTranslatesTextsAndTextMeshes()
        {
            // The preference and both text components exist before the component starts, and the
            // Step runs the frame that replaces their keys with translations.
            PlayerPrefs.SetString(Pref, "ES");
            Text text = new GameObject("Save").AddComponent<Text>();
            text.text = "menu_save";
            text.gameObject.AddComponent<LocalizeText>();
            TextMesh mesh = new GameObject("Quit").AddComponent<TextMesh>();
            mesh.text = "menu_quit";
            mesh.gameObject.AddComponent<LocalizeTextMesh>();

            Localization localization = StartLocalization();
            Step();

            Assert.Equal("ES", localization.CurrentLocale);
            Assert.Equal("Guardar", text.text);
            Assert.Equal("Salir", mesh.text);
            Assert.Equal("¿Salir del juego?", Localization.Get("menu_quitGameMsg"));
            // A key with no entry comes back unchanged.
            Assert.Equal("no_such_key", Localization.Get("no_such_key"));
            Assert.Equal(new[] { "EN", "ES" }, localization.AvailableLocales);

            // Setting the locale writes it to the preference at once and changes what Get returns.
            localization.CurrentLocale = "EN";
            Assert.Equal("Save", Localization.Get("menu_save"));
            Assert.Equal("EN", PlayerPrefs.GetString(Pref));
        }

        [Fact]
        public void WithoutASavedLocaleTheSystemLanguageIsUsedAndMissingOnesFallBack()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                // Only the culture is set here, yet ES is chosen with no Step run and is written
                // to the preference.
                CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
                Localization spanish = StartLocalization();
                Assert.Equal("ES", spanish.CurrentLocale);
                Assert.Equal("ES", PlayerPrefs.GetString(Pref));

                // A locale without a file (German) loads the default locale.
                spanish.CurrentLocale = "DE";
                // The requested DE is replaced by EN, both in CurrentLocale and in the loaded
                // strings.
                Assert.Equal("EN", spanish.CurrentLocale);
                Assert.Equal("Save", Localization.Get("menu_save"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void LocaleFilesKeepQuotedCommasEscapedQuotesAndEscapes()
        {
            string file = Path.Combine(Application.streamingAssetsPath, "Locale", "IT.csv");
            // Lines end in CRLF and LF alike, quoted values hold a comma and doubled quotes, and
            // the escapes line holds backslash n and backslash t as two characters each; one line
            // has no value and one has two.
            File.WriteAllText(file, "plain,Hello\r\nquoted,\"Hello, world\"\r\nescaped,\"She said \"\"hi\"\"\"\n"
                + "escapes,First\\nSecond\\tTabbed\nkey only\nextra,one,two\n");
            try
            {
                PlayerPrefs.SetString(Pref, "IT");
                Localization localization = StartLocalization();

                Assert.Equal("IT", localization.CurrentLocale);
                Assert.Contains("IT", localization.AvailableLocales);
                Assert.Equal("Hello", Localization.Get("plain"));
                Assert.Equal("Hello, world", Localization.Get("quoted"));
                Assert.Equal("She said \"hi\"", Localization.Get("escaped"));
                Assert.Equal("First\nSecond\tTabbed", Localization.Get("escapes"));
                // A line with only a key returns that key.
                Assert.Equal("key only", Localization.Get("key only"));
                // Of two values only the first is kept.
                Assert.Equal("one", Localization.Get("extra"));
            }
            finally
            {
                // The file is removed even when an assert fails, so IT does not join the
                // AvailableLocales that other tests assert exactly.
                File.Delete(file);
            }
        }
    }
}
