// Stand-in for the maker's TS.Foundation.Message.QueryLocalPlaylistCompletedMessage (not published): a local library playlist query ended.

namespace TS.Foundation.Message
{
    public class QueryLocalPlaylistCompletedMessage
    {
    }
}
