// Stand-in for the maker's TS.Common.Helper.iTunesNoDependHelper (not published): checks that the Apple
// components the device layer needs without iTunes are in place. Nothing is checked here.
namespace TS.Common.Helper
{
    public static class iTunesNoDependHelper
    {
        public static void CheckiTunesNoDepend()
        {
        }
    }
}
