// Stand-in for the maker's TS.Foundation.Message.Media.QueryDeviceItemStartedMessage (not published): a device media query starts.
using TS.Foundation.Data.Media;

namespace TS.Foundation.Message.Media
{
    public class QueryDeviceItemStartedMessage
    {
        public MediaType QueryType { get; set; }
        public int TotalCount { get; set; }
    }
}
