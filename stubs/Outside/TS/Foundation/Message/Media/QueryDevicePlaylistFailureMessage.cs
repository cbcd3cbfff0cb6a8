// Stand-in for the maker's TS.Foundation.Message.Media.QueryDevicePlaylistFailureMessage (not published): a device playlist query failed.

namespace TS.Foundation.Message.Media
{
    public class QueryDevicePlaylistFailureMessage : ErrorMessage
    {
    }
}
