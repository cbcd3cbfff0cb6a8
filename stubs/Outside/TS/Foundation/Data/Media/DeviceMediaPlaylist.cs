// Stand-in for the maker's TS.Foundation.Data.Media.DeviceMediaPlaylist (not published): a playlist on a device.
using System.Collections.Generic;

namespace TS.Foundation.Data.Media
{
    public class DeviceMediaPlaylist
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public List<DeviceMediaItem> Medias { get; set; }
        public int Index { get; set; }
        public int Total { get; set; }
    }
}
