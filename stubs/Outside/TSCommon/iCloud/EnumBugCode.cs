// Stand-in for the maker's TSCommon.iCloud.EnumBugCode (not published): whether a sign-in request went through.
namespace TSCommon.iCloud
{
    public enum EnumBugCode
    {
        Ok = 0,
        Cancel = 1
    }
}
