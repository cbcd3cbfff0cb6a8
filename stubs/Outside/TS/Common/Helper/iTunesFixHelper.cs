// Stand-in for the maker's TS.Common.Helper.iTunesFixHelper (not published): reinstalls the Apple mobile
// device driver. Nothing is installed here.
namespace TS.Common.Helper
{
    public static class iTunesFixHelper
    {
        public static void ReInstallDriver(bool silent)
        {
        }
    }
}
