// Stand-in for the maker's TS.Foundation.Message.QueryLocalPlaylistFailureMessage (not published): a local library playlist query failed.

namespace TS.Foundation.Message
{
    public class QueryLocalPlaylistFailureMessage : ErrorMessage
    {
    }
}
