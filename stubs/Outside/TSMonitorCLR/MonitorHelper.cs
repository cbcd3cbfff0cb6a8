// Stand-in for the maker's TSMonitorCLR.MonitorHelper (not published): starts the usage-monitor process.
// No process and no network: nothing is started.
namespace TSMonitorCLR
{
    public static class MonitorHelper
    {
        public static void StartMonitorExe(string pid, string product, string version, string dimension)
        {
        }
    }
}
