// Stand-in for the maker's TS.Foundation.Message.QueryLocalItemCompletedMessage (not published): a local library item query ended.

namespace TS.Foundation.Message
{
    public class QueryLocalItemCompletedMessage
    {
    }
}
