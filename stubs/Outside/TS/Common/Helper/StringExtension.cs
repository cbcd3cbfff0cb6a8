// Stand-in for the maker's string extension in TS.Common.Helper (not published): FirstCharToUpper, which
// LanguageService uses for the language names shown in the menu.
namespace TS.Common.Helper
{
    public static class StringExtension
    {
        /// <summary>The text with its first character in upper case (culture rules of the current culture).</summary>
        public static string FirstCharToUpper(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
        }
    }
}
