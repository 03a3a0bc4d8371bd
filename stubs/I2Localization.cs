// Stand-in for I2 Localization (I2.Loc): the current language and a term lookup over the language data
// the game ships in its streaming assets (Languages.json: language -> term -> text).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, Dictionary<string, string>> s_languages;

        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>The term's text in the current language, or null when it has none.</summary>
        public static string GetTranslation(string term)
        {
            if (s_languages == null)
                s_languages = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(
                    File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Languages.json")));
            Dictionary<string, string> terms;
            string text;
            return s_languages.TryGetValue(CurrentLanguage, out terms) && terms.TryGetValue(term, out text) ? text : null;
        }
    }
}
