// Stand-in for the maker's TS.Common.Helper.iTunesNoDependHelper (not published): checks that the Apple
// components the device layer needs without iTunes are in place. Here it notes that the check ran.
namespace TS.Common.Helper
{
    public static class iTunesNoDependHelper
    {
        public static bool Checked { get; private set; }

        public static void CheckiTunesNoDepend()
        {
            Checked = true;
        }
    }
}
