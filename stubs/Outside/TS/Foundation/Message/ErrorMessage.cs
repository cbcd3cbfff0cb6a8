// Stand-in for the maker's TS.Foundation.Message.ErrorMessage (not published): base of the failure messages; carries the error code.

namespace TS.Foundation.Message
{
    public class ErrorMessage
    {
        public int ErrorCode { get; set; }
    }
}
