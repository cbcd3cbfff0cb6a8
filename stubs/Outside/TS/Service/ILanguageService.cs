// Stand-in for the maker's TS.Service.ILanguageService (not published): localized strings.
using System;

namespace TS.Service
{
    public interface ILanguageService
    {
        string GetString(string key);
        string GetCurrentLanguageFlag();
        event EventHandler LanguageChangedEvent;
    }
}
