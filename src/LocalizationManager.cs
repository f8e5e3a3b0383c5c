/*
 * Loads key-to-text tables on first use of Instance: English once as the fallback table, then the
 * language saved in PlayerPrefs as the current table. Lookups check the current table, then
 * English, then return the key itself. Changing language reloads only the current table and saves
 * the choice at once.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Keyed texts of the chosen language, read from Resources/Localization/&lt;Language&gt;.json (one
    /// object of key to text). A key the language lacks falls back to English, then to the key itself.
    /// The choice is kept in PlayerPrefs.
    /// </summary>
    public class LocalizationManager
    {
        private const string KEY_LANGUAGE = "language";
        private static LocalizationManager instance;

        private LanguageSetting language;
        private Dictionary<string, string> texts;
        private Dictionary<string, string> textsDefault;

        public static LocalizationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalizationManager();
                }
                return instance;
            }
        }

        private LocalizationManager()
        {
            textsDefault = LoadTexts(LanguageSetting.English);
            // The saved int is cast without a range check: a stored 9 loads Localization/9, finds
            // no asset and gets an empty table, so every lookup falls through to English.
            SetLanguage((LanguageSetting)PlayerPrefs.GetInt(KEY_LANGUAGE, (int)LanguageSetting.English));
        }

        private Dictionary<string, string> LoadTexts(LanguageSetting lang)
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + lang);
            if (asset == null)
            {
                return new Dictionary<string, string>();
            }
            // A file that is not one flat object of string values makes JsonConvert throw, which
            // breaks Instance at its first use.
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
        }

        public int GetLanguage()
        {
            return (int)language;
        }

        public void SetLanguage(LanguageSetting lang)
        {
            language = lang;
            // The asset is read again on every call, even for the language already set.
            texts = LoadTexts(lang);
            PlayerPrefs.SetInt(KEY_LANGUAGE, (int)lang);
        }

        public bool HasKey(string key)
        {
            return texts.ContainsKey(key) || textsDefault.ContainsKey(key);
        }

        public string GetLocalizedValue(string key)
        {
            string value;
            if (texts.TryGetValue(key, out value) || textsDefault.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }

        public string GetLocalizedValue(LocalizationKey key)
        {
            return GetLocalizedValue(key.ToString());
        }
    }
}
