// Stand-in for SmartLocalization's LanguageManager (Smart Localization, Unity Asset Store): a small working replacement.
// Each language is one plain text file "Localization/Language.<code>.txt" in the app's folder, one "KEY=text" per line
// ("#" starts a comment line, "\n" in a text stands for a line break). English (en-US) is loaded first.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class LanguageManager
    {
        const string defaultLanguage = "en-US";

        static LanguageManager instance;

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage(defaultLanguage);
                }
                return instance;
            }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>Loads the language file of the code; keeps the current language when there is none.</summary>
        public void ChangeLanguage(string languageCode)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Localization", "Language." + languageCode + ".txt");
            if (string.IsNullOrEmpty(languageCode) || !File.Exists(path))
            {
                Console.Error.WriteLine("[LanguageManager] No language file for " + languageCode);
                return;
            }

            texts.Clear();
            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (line.StartsWith("#") || split <= 0)
                {
                    continue;
                }
                texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
            }
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
        }

        /// <summary>The text of the key in the loaded language, or null when the language has no such key.</summary>
        public string GetTextValue(string key)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return null;
        }
    }
}
