// Stand-in for the I2 Localization plug-in's LocalizationManager (the terms of the shipped string tables).
using System.Globalization;
using StandIns.Localization;

namespace I2.Loc
{
    /// <summary>
    /// Stand-in for I2's LocalizationManager: translates terms from the shipped string tables in the
    /// language shared with SmartLocalization's LanguageManager.
    /// </summary>
    public static class LocalizationManager
    {
        private static bool s_ChangeCulture;

        static LocalizationManager()
        {
            StringTables.Changed += ApplyCulture;
        }

        /// <summary>The term in the current language (English if only it has the term; null, as I2 answers, if no table has it).</summary>
        public static string GetTermTranslation(string Term)
        {
            return StringTables.Get(Term);
        }

        /// <summary>When enabled, the thread's culture follows the current language.</summary>
        public static void EnableChangingCultureInfo(bool bEnable)
        {
            s_ChangeCulture = bEnable;
            ApplyCulture();
        }

        private static void ApplyCulture()
        {
            if (s_ChangeCulture)
            {
                CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(StringTables.Current);
            }
        }
    }
}
