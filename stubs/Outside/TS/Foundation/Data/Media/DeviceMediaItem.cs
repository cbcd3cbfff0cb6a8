// Stand-in for the maker's TS.Foundation.Data.Media.DeviceMediaItem (not published): a media file on a device.
using System.Collections.Generic;

namespace TS.Foundation.Data.Media
{
    public class DeviceMediaItem
    {
        public long Id { get; set; }
        public string FilePath { get; set; }
        public long FileSize { get; set; }
        public MediaType MediaType { get; set; }
        public List<DeviceMediaPlaylist> Playlists { get; set; }
        public string Title { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string FileExtend { get; set; }
        public string FileType { get; set; }
        public double TimeLen { get; set; }
    }
}
