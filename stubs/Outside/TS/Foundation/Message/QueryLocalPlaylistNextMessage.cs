// Stand-in for the maker's TS.Foundation.Message.QueryLocalPlaylistNextMessage (not published): one playlist of the local library.
using TS.Foundation.Data.Media;

namespace TS.Foundation.Message
{
    public class QueryLocalPlaylistNextMessage
    {
        public LocalMediaPlaylist Item { get; set; }
    }
}
