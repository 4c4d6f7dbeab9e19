// Stand-in for the SmartLocalization plug-in's LanguageManager and SmartCultureInfo.
using System.Collections.Generic;
using StandIns.Localization;
using UnityEngine;

namespace SmartLocalization
{
    /// <summary>Stand-in for SmartLocalization's culture description of one supported language.</summary>
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;

        public SmartCultureInfo(string languageCode, string englishName)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
        }

        /// <summary>As logged by the game ("Change to: " + culture).</summary>
        public override string ToString()
        {
            return englishName + " (" + languageCode + ")";
        }
    }

    /// <summary>
    /// Stand-in for SmartLocalization's LanguageManager: the languages and current language of the
    /// shipped string tables, shared with I2's LocalizationManager.
    /// </summary>
    public class LanguageManager
    {
        /// <summary>Handler of OnChangeLanguage.</summary>
        public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

        private static LanguageManager s_Instance;

        /// <summary>Raised after every language change.</summary>
        public event ChangeLanguageEventHandler OnChangeLanguage;

        private LanguageManager()
        {
            StringTables.Changed += () => OnChangeLanguage?.Invoke(this);
        }

        public static LanguageManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new LanguageManager();
                }
                return s_Instance;
            }
        }

        /// <summary>Code of the current language.</summary>
        public string LoadedLanguage
        {
            get { return StringTables.Current; }
        }

        /// <summary>Every language that has a string table.</summary>
        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return StringTables.Languages().ConvertAll(l => new SmartCultureInfo(l.Key, l.Value));
        }

        /// <summary>The device language (Application.systemLanguage) if supported, else null.</summary>
        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            string system = Application.systemLanguage.ToString();
            return GetSupportedLanguages().Find(c => c.englishName == system);
        }

        /// <summary>Switches the language (unsupported codes are refused with an error).</summary>
        public void ChangeLanguage(string languageCode)
        {
            StringTables.SetLanguage(languageCode);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            ChangeLanguage(cultureInfo.languageCode);
        }

        /// <summary>Drops the string tables read so far, so they are read from file again.</summary>
        public static void ClearFromFile()
        {
            StringTables.Clear();
        }
    }
}
