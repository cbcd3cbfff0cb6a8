// Stand-in for the maker's TS.Foundation.Message.QueryLocalPlaylistStartedMessage (not published): a local library playlist query starts.

namespace TS.Foundation.Message
{
    public class QueryLocalPlaylistStartedMessage
    {
        public int TotalCount { get; set; }
    }
}
