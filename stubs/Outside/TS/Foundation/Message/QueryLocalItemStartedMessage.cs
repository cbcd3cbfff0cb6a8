// Stand-in for the maker's TS.Foundation.Message.QueryLocalItemStartedMessage (not published): a local library item query starts.

namespace TS.Foundation.Message
{
    public class QueryLocalItemStartedMessage
    {
    }
}
