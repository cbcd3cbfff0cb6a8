// Stand-in for the maker's TS.Common.Helper.iTunesFixHelper (not published): reinstalls the Apple mobile
// device driver. Nothing is installed here; the requests are counted.
namespace TS.Common.Helper
{
    public static class iTunesFixHelper
    {
        public static int ReinstallCount { get; private set; }

        public static void ReInstallDriver(bool silent)
        {
            ReinstallCount++;
        }
    }
}
