/*
 * Contract for loading languages from a local folder and switching the current language with a
 * change event. It also lists languages by index and looks up localized strings by key.
 */
using System;

namespace iCareFone4SocialApp
{
    public interface ILanguageService
    {
        event EventHandler LanguageChangedEvent;
        void InitializeLanguage(string localFolder);
        void ChangeLanguage(LanguageInfo info);
        LanguageInfo GetCurrentLanguageInfo();
        LanguageInfo GetLanguageInfo(uint index);
        uint GetLanguageCount();
        string GetCurrentLanguageFlag();
        string GetString(string key);
    }
}
