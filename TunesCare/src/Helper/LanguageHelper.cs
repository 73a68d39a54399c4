using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TunesCare.Helper
{
    /// <summary>
    /// A language the program has strings for.
    /// </summary>
    public class LanguageInfo
    {
        public LanguageInfo(CultureInfo culture)
        {
            Culture = culture;
            Strings = new Dictionary<string, string>();
        }

        public CultureInfo Culture { get; }

        public string Name
        {
            get { return Culture.NativeName; }
        }

        internal Dictionary<string, string> Strings { get; }
    }

    /// <summary>
    /// The program's strings: one file a language in the Languages folder, named by its culture
    /// (en-US.txt), holding key=value lines.
    /// </summary>
    public class LanguageHelper
    {
        private static readonly object _lock = new object();
        private static LanguageHelper Instance;
        private LanguageInfo current;

        private LanguageHelper()
        {
            LanguageInfos = new List<LanguageInfo>();
        }

        public static LanguageHelper GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    if (Instance == null)
                    {
                        Instance = new LanguageHelper();
                    }
                }
            }
            return Instance;
        }

        public List<LanguageInfo> LanguageInfos { get; private set; }

        /// <summary>
        /// Loads every language in folder; the current one is the user's UI language where there
        /// is a file for it, else English.
        /// </summary>
        public void LoadLanguageFile(string folder)
        {
            List<LanguageInfo> languages = new List<LanguageInfo>();
            foreach (string file in Directory.GetFiles(folder, "*.txt").OrderBy(f => f))
            {
                LanguageInfo language = new LanguageInfo(CultureInfo.GetCultureInfo(Path.GetFileNameWithoutExtension(file)));
                foreach (string line in File.ReadAllLines(file))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                    {
                        language.Strings[line.Substring(0, equals)] = line.Substring(equals + 1);
                    }
                }
                languages.Add(language);
            }
            LanguageInfos = languages;
            current = languages.FirstOrDefault(l => l.Culture.Name == CultureInfo.CurrentUICulture.Name)
                ?? languages.FirstOrDefault(l => l.Culture.Name == "en-US");
        }

        /// <summary>
        /// The string for key in the current language, or key itself where there is none: some
        /// callers pass the English sentence.
        /// </summary>
        public string GetString(string key)
        {
            string text;
            return current != null && current.Strings.TryGetValue(key, out text) ? text : key;
        }

        public int GetCurrentLCID()
        {
            return current != null ? current.Culture.LCID : CultureInfo.GetCultureInfo("en-US").LCID;
        }

        /// <summary>
        /// Later strings come in the language with this LCID; an unknown LCID changes nothing.
        /// </summary>
        public void ChangeLanguage(int lcid)
        {
            current = LanguageInfos.FirstOrDefault(l => l.Culture.LCID == lcid) ?? current;
        }
    }
}
