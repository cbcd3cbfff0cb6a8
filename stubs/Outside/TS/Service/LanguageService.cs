// Stand-in for the maker's language service (not published): holds no string table, so every key
// is answered with the key itself.
using System;

namespace TS.Service
{
    public class LanguageService : ILanguageService
    {
        private readonly string _LanguageFlag;

        public LanguageService(string languageFlag)
        {
            _LanguageFlag = languageFlag;
        }

        public event EventHandler LanguageChangedEvent;

        public string GetString(string key)
        {
            return key;
        }

        public string GetCurrentLanguageFlag()
        {
            return _LanguageFlag;
        }
    }
}
