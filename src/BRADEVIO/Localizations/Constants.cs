/*
 * Maps Unity's SystemLanguage values to the two-letter codes that name the locale CSV files, and
 * adds a string extension for looking up a translation with a fallback. Localization uses the map
 * in two ways: it picks a starting locale from the system language, and it lists the distinct
 * codes to find which CSV files exist. Chinese and its Simplified and Traditional variants all map
 * to "ZH", so they share one file. Languages missing from the map fall back to the default locale.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BRADEVIO.Localizations
{
    /// <summary>
    /// Список кодов языков.
    /// </summary>
    public static class Languages
    {
        /// <summary>
        /// Словарь с кодами языков.
        /// </summary>
        public static Dictionary<SystemLanguage, string> lang 
            = new Dictionary<SystemLanguage, string>()
            {
                { SystemLanguage.Afrikaans  ,"AF" }, //0
                { SystemLanguage.Arabic     , "AR" },     //1
                { SystemLanguage.Basque     , "EU" },     //2
                { SystemLanguage.Belarusian , "BE" }, //3
                { SystemLanguage.Bulgarian  , "BG" },     //4
                { SystemLanguage.Catalan    , "CA" },   //5
                { SystemLanguage.Chinese    , "ZH" },     //6
                { SystemLanguage.Czech      , "CS" },     //7
                { SystemLanguage.Danish     , "DA" },     //8
                { SystemLanguage.Dutch      , "NL" },     //9
                { SystemLanguage.English    , "EN" },    //10
                { SystemLanguage.Estonian   , "ET" },     //11
                { SystemLanguage.Faroese    , "FO" },     //12
                { SystemLanguage.Finnish    , "FI" },     //13
                { SystemLanguage.French     , "FR" },    //14
                { SystemLanguage.German     , "DE" },    //15
                { SystemLanguage.Greek      , "EL" },    //16
                { SystemLanguage.Hebrew     , "HE" },     //17
                { SystemLanguage.Hungarian  , "HU" },     //18
                { SystemLanguage.Icelandic  , "IS" },    //19
                { SystemLanguage.Indonesian , "ID" },     //20
                { SystemLanguage.Italian    , "IT" },     //21
                { SystemLanguage.Japanese   , "JA" }, //22
                { SystemLanguage.Korean     , "KO" },   //23
                { SystemLanguage.Latvian    , "LV" },     //24
                { SystemLanguage.Lithuanian  , "LT" },     //25
                { SystemLanguage.Norwegian  , "NO" },     //26
                { SystemLanguage.Polish     , "PL" },   //27
                { SystemLanguage.Portuguese , "PT" },     //28
                { SystemLanguage.Romanian   , "RO" },     //29
                { SystemLanguage.Russian    , "RU" },    //30
                { SystemLanguage.SerboCroatian, "SR" }, //31
                { SystemLanguage.Slovak     , "SK" },     //32
                { SystemLanguage.Slovenian  , "SL" },     //33
                { SystemLanguage.Spanish    , "ES" },     //34
                { SystemLanguage.Swedish    , "SV" },     //35
                { SystemLanguage.Thai       , "TH" },     //36
                { SystemLanguage.Turkish    , "TR" },    //37
                { SystemLanguage.Ukrainian  , "UK" },   //38
                { SystemLanguage.Vietnamese , "VI" }, //39
                { SystemLanguage.ChineseSimplified , "ZH" },
                { SystemLanguage.ChineseTraditional, "ZH" }
            };
    }

    /// <summary>
    /// Lets code keep readable fallback text at the call site and still use a translation when the
    /// loaded locale has one.
    /// </summary>
    public static class LocaleStringExtension
    {
        /// <summary>
        /// Calling "Play".To("menu.play") returns the translation of menu.play if the current
        /// locale's CSV defines it, and "Play" otherwise.
        /// </summary>
        public static string To(this string defaultValue, string key)
        {
            // Localization.Get goes through the singleton Instance and returns the key itself when
            // the key is missing from the loaded translations.
            string value = Localization.Get(key);
            // A returned value equal to the key means no translation was found. So an entry whose
            // translation is identical to its key also yields defaultValue.
            return value == key ? defaultValue : value;
        }
    }
}
