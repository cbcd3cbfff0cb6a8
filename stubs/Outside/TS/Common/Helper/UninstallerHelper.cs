// Stand-in for the maker's TS.Common.Helper.UninstallerHelper (not published): tells the installer's log
// whether the user is registered (3) or not (2). No network: nothing is sent.
namespace TS.Common.Helper
{
    public static class UninstallerHelper
    {
        public static void UpdateUserRegistryStatus(int status)
        {
        }
    }
}
