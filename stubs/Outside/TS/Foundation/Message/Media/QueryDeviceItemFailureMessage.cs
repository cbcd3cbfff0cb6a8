// Stand-in for the maker's TS.Foundation.Message.Media.QueryDeviceItemFailureMessage (not published): a device media query failed.
using TS.Foundation.Data.Media;

namespace TS.Foundation.Message.Media
{
    public class QueryDeviceItemFailureMessage : ErrorMessage
    {
        public MediaType QueryType { get; set; }
    }
}
