// Stand-in for the maker's UpdateCom.Helpers.LanguageType (not published): the updater's languages (the
// one the program names).
namespace UpdateCom.Helpers
{
    public enum LanguageType
    {
        English,
    }
}
