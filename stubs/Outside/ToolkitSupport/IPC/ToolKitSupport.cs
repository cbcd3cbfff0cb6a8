// Stand-in for the maker's ToolkitSupport.IPC.ToolKitSupport (not published): hands the log-on to the
// companion toolkit through the registry. Here no registry: nothing is written.

namespace ToolkitSupport.IPC
{
    public static class ToolKitSupport
    {
        public static void WriteLogonInfoToRegedit(object logonInfo, string registryKey)
        {
        }
    }
}
