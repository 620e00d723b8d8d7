// Stand-in for the Lean Localization package: looks phrases up by name in the current language.
// The phrases are the game's own data, shipped as src/Resources/<Language>.txt (one phrase a line,
// NAME<TAB>phrase) and embedded in the assembly under the file name. Written here from the game's
// calls, not the maker's code.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Lean
{
    public class LeanLocalization
    {
        const string FallbackLanguage = "English";

        static LeanLocalization instance;
        static readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

        // Set by the game (TGLogicManager.UpadteLanguage) to "English" or "Chinese".
        public string CurrentLanguage = FallbackLanguage;

        public static LeanLocalization GetInstance()
        {
            if (instance == null) instance = new LeanLocalization();
            return instance;
        }

        /// <summary>
        /// The phrase called name in the current language; a language without phrases falls back to
        /// English, and a name without a phrase comes back as itself.
        /// </summary>
        public static string GetTranslationText(string name)
        {
            if (name == null) return null;
            Dictionary<string, string> table = Table(GetInstance().CurrentLanguage) ?? Table(FallbackLanguage);
            string phrase;
            if (table != null && table.TryGetValue(name, out phrase)) return phrase;
            return name;
        }

        // The phrases of a language, read once from its embedded resource; null when there is none.
        static Dictionary<string, string> Table(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;
            Dictionary<string, string> table;
            if (tables.TryGetValue(language, out table)) return table;

            Stream stream = typeof(LeanLocalization).Assembly.GetManifestResourceStream(language + ".txt");
            if (stream != null)
            {
                table = new Dictionary<string, string>();
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) table[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
            tables[language] = table;
            return table;
        }
    }
}
