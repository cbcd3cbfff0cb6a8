// Stand-in for the maker's ToolkitSupport.IPC.ToolKitSupport (not published): hands the log-on to the
// companion toolkit through the registry. Here the log-on and the key asked for are kept in Written.
using System.Collections.Generic;

namespace ToolkitSupport.IPC
{
    public static class ToolKitSupport
    {
        public static List<KeyValuePair<string, object>> Written { get; } = new List<KeyValuePair<string, object>>();

        public static void WriteLogonInfoToRegedit(object logonInfo, string registryKey)
        {
            Written.Add(new KeyValuePair<string, object>(registryKey, logonInfo));
        }
    }
}
