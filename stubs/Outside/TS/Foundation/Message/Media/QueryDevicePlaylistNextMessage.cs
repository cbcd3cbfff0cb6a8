// Stand-in for the maker's TS.Foundation.Message.Media.QueryDevicePlaylistNextMessage (not published): one device playlist.
using TS.Foundation.Data.Media;

namespace TS.Foundation.Message.Media
{
    public class QueryDevicePlaylistNextMessage
    {
        public DeviceMediaPlaylist Item { get; set; }
    }
}
