// Stand-in for the maker's TS.Foundation.Data.AppFile.AppFileType (not published): kind of a file an app keeps.
namespace TS.Foundation.Data.AppFile
{
    public enum AppFileType
    {
        Image,
        Video,
        Doc,
        Other
    }
}
