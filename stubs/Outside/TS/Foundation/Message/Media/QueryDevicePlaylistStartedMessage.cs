// Stand-in for the maker's TS.Foundation.Message.Media.QueryDevicePlaylistStartedMessage (not published): a device playlist query starts.

namespace TS.Foundation.Message.Media
{
    public class QueryDevicePlaylistStartedMessage
    {
        public int TotalCount { get; set; }
    }
}
