// Stand-in for the maker's TS.Common.Helper.PlaylistinfoV2 (not published): one playlist of the media index a backup scan writes.
namespace TS.Common.Helper
{
    public class PlaylistinfoV2
    {
        public long ID { get; set; }

        public string Title { get; set; }

        public int IndexValue { get; set; }

        public int Total { get; set; }
    }
}
