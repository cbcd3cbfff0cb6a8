// Stand-in for the maker's TS.Common.Helper.UninstallerHelper (not published): tells the installer's log
// whether the user is registered (3) or not (2). No network: the last status sent is kept in Status.
namespace TS.Common.Helper
{
    public static class UninstallerHelper
    {
        public static int Status { get; private set; }

        public static void UpdateUserRegistryStatus(int status)
        {
            Status = status;
        }
    }
}
