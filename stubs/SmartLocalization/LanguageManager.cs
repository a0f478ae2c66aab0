// Stand-in for SmartLocalization's LanguageManager: the languages listed in Resources/Localization/languages.txt
// (code;englishName;nativeName), each with its texts in Resources/Localization/<code>.txt (key=value lines),
// read from Application.dataPath. English (the first listed) is loaded until ChangeLanguage is called.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        private static LanguageManager instance;
        private readonly List<SmartCultureInfo> cultures = new List<SmartCultureInfo>();
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get { return instance ?? (instance = new LanguageManager()); }
        }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        private static string Folder
        {
            get { return Application.dataPath + "/Resources/Localization/"; }
        }

        private LanguageManager()
        {
            foreach (string line in File.ReadAllLines(Folder + "languages.txt"))
            {
                string[] parts = line.Split(';');
                if (parts.Length == 3)
                    cultures.Add(new SmartCultureInfo(parts[0], parts[1], parts[2]));
            }
            ChangeLanguage(cultures[0]);
        }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return new List<SmartCultureInfo>(cultures);
        }

        public bool IsCultureSupported(SmartCultureInfo culture)
        {
            return culture != null && Find(culture.languageCode) != null;
        }

        /// <summary>The machine's current culture if one of the languages matches it, else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            CultureInfo device = CultureInfo.CurrentCulture;
            return Find(device.Name) ?? Find(device.TwoLetterISOLanguageName);
        }

        public void ChangeLanguage(SmartCultureInfo culture)
        {
            if (culture != null)
                ChangeLanguage(culture.languageCode);
        }

        /// <summary>Loads the language's texts and tells every listener; an unsupported code changes nothing.</summary>
        public void ChangeLanguage(string languageCode)
        {
            SmartCultureInfo culture = Find(languageCode);
            if (culture == null)
                return;
            texts.Clear();
            foreach (string line in File.ReadAllLines(Folder + culture.languageCode + ".txt"))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                    texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
            }
            CurrentlyLoadedCulture = culture;
            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        /// <summary>The text of the key in the loaded language, null for an unknown key.</summary>
        public string GetTextValue(string key)
        {
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : null;
        }

        private SmartCultureInfo Find(string languageCode)
        {
            return cultures.Find(c => c.languageCode == languageCode);
        }
    }
}
