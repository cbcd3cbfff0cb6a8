// Stand-in for the maker's language service (not published): answers from its own string table;
// a key it does not hold is answered with the key itself.
using System;
using System.Collections.Generic;

namespace TS.Service
{
    public class LanguageService : ILanguageService
    {
        public LanguageService(string languageFlag)
        {
            LanguageFlag = languageFlag;
            Strings = new Dictionary<string, string>();
        }

        public event EventHandler LanguageChangedEvent;

        public string LanguageFlag { get; set; }

        public IDictionary<string, string> Strings { get; private set; }

        public string GetString(string key)
        {
            string text;
            return Strings.TryGetValue(key, out text) ? text : key;
        }

        public string GetCurrentLanguageFlag()
        {
            return LanguageFlag;
        }
    }
}
