// Stand-in for the maker's TS.Foundation.Data.Media.LocalMediaItem (not published): a media file of the local media library.

namespace TS.Foundation.Data.Media
{
    public class LocalMediaItem
    {
        public int Id { get; set; }
        public long Pid { get; set; }
        public string FilePath { get; set; }
    }
}
