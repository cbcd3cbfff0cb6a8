// Stand-in for the maker's ToolkitSupport.IPC.CommunicationType (not published): which end of the
// toolkit pipe to create.
namespace ToolkitSupport.IPC
{
    public enum CommunicationType
    {
        cli,
    }
}
