// Stand-in for the maker's TS.Foundation.Message.Media.QueryDeviceItemNextMessage (not published): one device media item; PlaylistId 0 for none.
using TS.Foundation.Data.Media;

namespace TS.Foundation.Message.Media
{
    public class QueryDeviceItemNextMessage
    {
        public long PlaylistId { get; set; }
        public DeviceMediaItem Item { get; set; }
    }
}
