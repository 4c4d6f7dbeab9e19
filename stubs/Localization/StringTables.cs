// Stand-in core shared by the SmartLocalization and I2 stand-ins: the shipped string tables and the
// one current language both of them use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns.Localization
{
    /// <summary>
    /// Stand-in core of the two localisation plug-ins. Reads the plain string tables shipped under
    /// Resources/Localization/ through Resources.Load: languages.txt lists the languages
    /// (code=English name, one a line) and code.txt holds one language (key=value, one a line,
    /// \n for a line break, # starts a comment). A key missing in the current language falls back to
    /// English; a key no table has has no text (null).
    /// </summary>
    internal static class StringTables
    {
        private const string Folder = "Localization/";
        private const string DefaultLanguage = "en";
        private static readonly Dictionary<string, Dictionary<string, string>> s_Tables = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>Code of the current language.</summary>
        internal static string Current = DefaultLanguage;

        /// <summary>Raised after the current language changed.</summary>
        internal static event Action Changed;

        /// <summary>The supported languages as (code, English name), in file order.</summary>
        internal static List<KeyValuePair<string, string>> Languages()
        {
            return new List<KeyValuePair<string, string>>(Read("languages"));
        }

        /// <summary>The text of key in the current language, else in English, else null.</summary>
        internal static string Get(string key)
        {
            string value;
            if (Table(Current).TryGetValue(key, out value) || Table(DefaultLanguage).TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>Switches to a supported language; others are refused with an error (no change).</summary>
        internal static void SetLanguage(string code)
        {
            if (!Languages().Exists(l => l.Key == code))
            {
                Debug.LogError("Language not supported: " + code);
                return;
            }
            Current = code;
            Changed?.Invoke();
        }

        /// <summary>Forgets the tables read so far; they are read again on next use.</summary>
        internal static void Clear()
        {
            s_Tables.Clear();
        }

        private static Dictionary<string, string> Table(string code)
        {
            Dictionary<string, string> table;
            if (!s_Tables.TryGetValue(code, out table))
            {
                table = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> pair in Read(code))
                {
                    table[pair.Key] = pair.Value;
                }
                s_Tables[code] = table;
            }
            return table;
        }

        private static IEnumerable<KeyValuePair<string, string>> Read(string name)
        {
            var asset = Resources.Load<TextAsset>(Folder + name);
            if (asset == null)
            {
                yield break;
            }
            foreach (string raw in asset.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq <= 0)
                {
                    continue;
                }
                yield return new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Replace("\\n", "\n"));
            }
        }
    }
}
