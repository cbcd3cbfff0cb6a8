// Stand-in for the maker's TSMonitorCLR.MonitorHelper (not published): starts the usage-monitor process.
// No process and no network: each start asked for is kept in Starts.
using System.Collections.Generic;

namespace TSMonitorCLR
{
    public static class MonitorHelper
    {
        public static List<string[]> Starts { get; } = new List<string[]>();

        public static void StartMonitorExe(string pid, string product, string version, string dimension)
        {
            Starts.Add(new[] { pid, product, version, dimension });
        }
    }
}
