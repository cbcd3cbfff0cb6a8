// Stand-in for the maker's TS.Foundation.Message.QueryLocalItemNextMessage (not published): one item of a local library playlist.
using TS.Foundation.Data.Media;

namespace TS.Foundation.Message
{
    public class QueryLocalItemNextMessage
    {
        public long PlaylistId { get; set; }
        public LocalMediaItem Item { get; set; }
    }
}
