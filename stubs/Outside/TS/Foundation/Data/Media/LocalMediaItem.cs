// Stand-in for the maker's TS.Foundation.Data.Media.LocalMediaItem (not published): a media file of the local media library.

using System.Collections.Generic;

namespace TS.Foundation.Data.Media
{
    public class LocalMediaItem
    {
        public int Id { get; set; }
        public long Pid { get; set; }
        public string FilePath { get; set; }
        public string Title { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string FileType { get; set; }
        public long FileSize { get; set; }
        public double TimeLen { get; set; }
        public TunesMediaType MediaType { get; set; }
        public List<LocalMediaPlaylist> Playlists { get; set; }
    }
}
