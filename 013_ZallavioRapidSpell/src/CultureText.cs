using System.Collections.Generic;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The texts of the user interface in each language: Get gives the translation of an
    /// English text, or the text as passed where there is none (and for English).
    /// </summary>
    public static class CultureText
    {
        private static Dictionary<LanguageType, Dictionary<string, string>> texts;

        public static string Get(string englishText, LanguageType language)
        {
            if (englishText == null || language == LanguageType.ENGLISH || language == LanguageType.AMERICAN)
                return englishText;
            lock (typeof(CultureText))
            {
                if (texts == null)
                    texts = Load();
            }
            Dictionary<string, string> table;
            string text;
            if (texts.TryGetValue(language, out table) && table.TryGetValue(englishText, out text))
                return text;
            return englishText;
        }

        /// <summary>
        /// Reads the table below: an English text, then one line per language in the order of
        /// Languages, then an empty line.
        /// </summary>
        private static Dictionary<LanguageType, Dictionary<string, string>> Load()
        {
            Dictionary<LanguageType, Dictionary<string, string>> result = new Dictionary<LanguageType, Dictionary<string, string>>();
            foreach (LanguageType l in Languages)
                result[l] = new Dictionary<string, string>();
            string[] lines = Table.Replace("\r", "").Split('\n');
            for (int i = 0; i + Languages.Length < lines.Length; i += Languages.Length + 2)
            {
                string english = lines[i].Replace("\\n", "\n");
                for (int j = 0; j < Languages.Length; j++)
                    result[Languages[j]][english] = lines[i + 1 + j].Replace("\\n", "\n");
            }
            return result;
        }

        private static readonly LanguageType[] Languages = new LanguageType[] {
            LanguageType.FRENCH, LanguageType.GERMAN, LanguageType.SPANISH, LanguageType.ITALIAN, LanguageType.PORTUGUESE, LanguageType.DUTCH };

        private const string Table = @"";
    }
}
