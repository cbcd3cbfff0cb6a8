// Stand-in for the maker's TS.Foundation.Data.Media.LocalMediaPlaylist (not published): a playlist of the local media library.
using System.Collections.Generic;

namespace TS.Foundation.Data.Media
{
    public class LocalMediaPlaylist
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public MediaPlaylistType PlaylistType { get; set; }
        public List<LocalMediaItem> Medias { get; set; }
    }
}
