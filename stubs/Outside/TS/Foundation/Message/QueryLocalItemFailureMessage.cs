// Stand-in for the maker's TS.Foundation.Message.QueryLocalItemFailureMessage (not published): a local library item query failed.

namespace TS.Foundation.Message
{
    public class QueryLocalItemFailureMessage : ErrorMessage
    {
    }
}
